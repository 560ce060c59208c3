using UnityEngine;

public class LogoEscudo : EscudoVacio
{
    private void Update()
    {
        base.Update();
        animator.SetBool("ShieldIsReady", player.shieldReady);
    }
    
    // Metodo publico para usarse en la animacion.
    public void ResetShield() { player.shieldReady = true; }
}
