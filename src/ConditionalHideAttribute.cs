using UnityEngine;

// Oculta un campo en el Inspector segun el valor de otro campo (el dibujo es cosa del editor).
public class ConditionalHideAttribute : PropertyAttribute
{
    public string campoCondicional;
    public bool ocultarEnInspector;
    public bool invertido;

    public ConditionalHideAttribute(string campoCondicional, bool ocultarEnInspector, bool invertido)
    {
        this.campoCondicional = campoCondicional;
        this.ocultarEnInspector = ocultarEnInspector;
        this.invertido = invertido;
    }
}
