/*
 * Keeps one GameMaster alive across scenes. It turns keyboard and gamepad input into one-frame
 * flags, runs the main menu while the scene "Menu Principal" is active, and holds the localized
 * texts. Texts are read from XML TextAssets under Resources/Textos, named kind_language, into the
 * nested list classes. Start loads the "ES" set, and CargarTextos switches all six lists to
 * another language at once. Other scripts read up, contador and the text lists through their
 * reference to this object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using TMPro;
using UnityEngine.SceneManagement;

public class GameMaster : MonoBehaviour
{

    //PARA EL MENÚ PRINCIPAL
    [SerializeField] private GameObject[] opcionesMenuPrincipal;
    /// <summary>
    /// MainMenu uses index 1 for the selected option and index 0 for the rest, so at least two
    /// fonts are needed.
    /// </summary>
    [SerializeField] private TMP_FontAsset[] fuentes;
    [SerializeField] private GameObject cursor;
    [SerializeField] private float cursorSpeed;
    [SerializeField] private GameObject panel;
    [SerializeField] private AudioClip sonido;
    [SerializeField] private AudioSource musica;
    /// <summary>
    /// indice is the selected main menu option, wrapping between 0 and opcionesMenuPrincipal.Length
    /// - 1.
    /// </summary>
    private int indice;

    //PARA EL MANDO Y EL TECLADO
    [HideInInspector] public bool up, down, left, right, submit, cancel;

    //multiproposito: tutoriales, dialogios...
    [HideInInspector] public int contador;

    //MULTIPROPOSITO
    [Range(0, 0.05f)] public float velocidadDeDialogos;

    //XML
    public string idioma;
    public ListaDeZonas zonas;
    public ListaDeMenus menus;
    public ListaDeTuroriales tutoriales;
    public ListaDeDialogos dialogos;
    public ListaDeNombres nombres;
    public ListaDeHabilidades habilidades;

    //dialogo de la cinematica de exposición
    public int indiceDialogo;

    //SINGLETON
    public static GameMaster instancia;

    /// <summary>
    /// The attributes give a document shaped as todasLasZonas &gt; zonas &gt; unaZona &gt;
    /// nombreDeLaZona. Each unaZona becomes one entry of lista.
    /// </summary>
    [XmlRoot("todasLasZonas")]
    public class ListaDeZonas
    {
        [XmlArray("zonas")]
        [XmlArrayItem("unaZona")]
        public List<TodasLasZonas> lista;

        public static ListaDeZonas Load(string language)
        {
            // For language "ES" the path is "Textos/zonas_ES". Resources.Load returns null when no
            // such asset exists, so file.text then throws. The other five Load methods follow the
            // same pattern with their own prefix.
            TextAsset file = (TextAsset)Resources.Load("Textos/zonas_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeZonas));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeZonas;
            stream.Close();
            return retorno;
        }
    }

    public class TodasLasZonas
    {
        [XmlElement("nombreDeLaZona")]
        public string nombreDeLaZona;
    }

    [XmlRoot("todosLosMenus")]
    public class ListaDeMenus
    {
        [XmlArray("menus")]
        [XmlArrayItem("unMenu")]
        public List<TodosLosMenus> lista;

        public static ListaDeMenus Load(string language)
        {
            TextAsset file = (TextAsset)Resources.Load("Textos/menus_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeMenus));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeMenus;
            stream.Close();
            return retorno;
        }
    }

    public class TodosLosMenus
    {
        [XmlElement("textoDelMenu")]
        public string textoDelMenu;
    }

    [XmlRoot("todosLosTutoriales")]
    public class ListaDeTuroriales
    {
        [XmlArray("tutoriales")]
        [XmlArrayItem("unTutorial")]
        public List<TodosLosTutoriales> lista;

        public static ListaDeTuroriales Load(string language)
        {
            TextAsset file = (TextAsset)Resources.Load("Textos/tutoriales_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeTuroriales));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeTuroriales;
            stream.Close();
            return retorno;
        }
    }

    public class TodosLosTutoriales
    {
        [XmlElement("textoDelTutorial")]
        public string textoDelTutorial;
    }

    [XmlRoot("todasLasHabilidades")]
    public class ListaDeHabilidades
    {
        [XmlArray("habilidades")]
        [XmlArrayItem("unaHabilidad")]
        public List<TodosLasHabilidades> lista;

        public static ListaDeHabilidades Load(string language)
        {
            TextAsset file = (TextAsset)Resources.Load("Textos/habilidades_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeHabilidades));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeHabilidades;
            stream.Close();
            return retorno;
        }
    }

    public class TodosLasHabilidades
    {
        [XmlElement("textoDeHabilidad")]
        public string textoDeHabilidad;
    }

    [XmlRoot("todosLosDialogos")]
    public class ListaDeDialogos
    {
        [XmlArray("dialogos")]
        [XmlArrayItem("unDialogo")]
        public List<TodosLosDialogos> lista;

        public static ListaDeDialogos Load(string language)
        {
            TextAsset file = (TextAsset)Resources.Load("Textos/dialogos_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeDialogos));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeDialogos;
            stream.Close();
            return retorno;
        }
    }

    /// <summary>
    /// Each dialogue entry carries its text and, in locutor, the speaker.
    /// </summary>
    public class TodosLosDialogos
    {
        [XmlElement("textoDelDialogo")]
        public string textoDelDialogo;
        [XmlElement("locutor")]
        public string locutor;
    }

    [XmlRoot("todosLosNombres")]
    public class ListaDeNombres
    {
        [XmlArray("nombres")]
        [XmlArrayItem("unNombre")]
        public List<TodosLosNombres> lista;

        public static ListaDeNombres Load(string language)
        {
            TextAsset file = (TextAsset)Resources.Load("Textos/nombres_" + language, typeof(TextAsset));
            var serializador = new XmlSerializer(typeof(ListaDeNombres));
            var stream = new StringReader(file.text);
            var retorno = serializador.Deserialize(stream) as ListaDeNombres;
            stream.Close();
            return retorno;
        }
    }

    public class TodosLosNombres
    {
        [XmlElement("nombre")]
        public string nombre;
    }

    //SINGLETON
    private void Awake()
    {
        // The first instance claims the static slot. Any later copy, such as the one found when
        // its scene is loaded again, destroys its own object, so the persisted one keeps its
        // state.
        if (instancia == null)
        {
            instancia = this;
        } else if (instancia != this)
        {
            Destroy(gameObject);
        }

        // Passing the component marks its whole GameObject to survive scene loads.
        DontDestroyOnLoad(this);
    }

    public void CargarTextos(string nuevoIdioma)
    {
        idioma = nuevoIdioma;
        zonas = ListaDeZonas.Load(idioma);
        menus = ListaDeMenus.Load(idioma);
        tutoriales = ListaDeTuroriales.Load(idioma);
        dialogos = ListaDeDialogos.Load(idioma);
        nombres = ListaDeNombres.Load(idioma);
        habilidades = ListaDeHabilidades.Load(idioma);
        // Switching language also restarts indiceDialogo at the first entry.
        indiceDialogo = 0;
    }

    private void Start()
    {
        //ocultar el cursor del mouse
        Cursor.visible = false;
        //variables en su estado inicial
        indice = 0;
        contador = 0;
        //posicionar el cursor de las opciones del menú
        cursor.transform.position = opcionesMenuPrincipal[indice].transform.position;
        // Texts load in Start, so scripts that read the lists before this runs find them unset.
        CargarTextos("ES");
    }

    private void Update()
    {
        //MANDO
        up = Input.GetButtonDown("Menu Up") || Axis.Dpad.Up();
        // GetButtonDown is only true on the frame of the press, so each flag lasts one frame.
        // Other scripts see this frame's value or the previous one, depending on the order in
        // which their Update runs relative to this one.
        down = Input.GetButtonDown("Menu Down") || Axis.Dpad.Down();
        left = Input.GetButtonDown("Menu Left") || Axis.Dpad.Left();
        right = Input.GetButtonDown("Menu Right") || Axis.Dpad.Right();
        submit = Input.GetButtonDown("Submit");
        cancel = Input.GetButtonDown("Cancel");

        // Matching is by scene name, so renaming the scene stops the menu from running.
        if (SceneManager.GetActiveScene().name == "Menu Principal")
        {
            MainMenu();
        } else
        {
            //ocultar el cursor del mouse
            Cursor.visible = false;
        }

    }

    private void MainMenu()
    {

        //OJO no hay error usando .Play(), ya que al hacer la transición al siguiente nivel, se destruye el gm,
        //y hay que utilizar la animación, porque si se modificara a través de animator.SetBool();, el Update()
        //ya estaría en la siguiente escena, y el animator se disparara de gratis en la próxima aparición de
        //la escena de Menú Principal.

        Animator animatorPanel = panel.GetComponent<Animator>();

        //bajar y elevar el índice
        if (down) indice++;
        // Pressing down and up in the same frame cancels out.
        if (up) indice--;

        //bucle
        if (indice > opcionesMenuPrincipal.Length - 1)
        {
            // When the index wraps, the cursor jumps to the new option instead of sliding across
            // the whole list. For example, with 2 options, down at index 1 gives 2, which wraps to
            // 0.
            indice = 0;
            cursor.transform.position = opcionesMenuPrincipal[indice].transform.position;
        }
        if (indice < 0)
        {
            indice = opcionesMenuPrincipal.Length - 1;
            cursor.transform.position = opcionesMenuPrincipal[indice].transform.position;
        }

        // Otherwise the cursor slides toward the selected option at cursorSpeed units per second.
        cursor.transform.position = Vector3.MoveTowards(cursor.transform.position, opcionesMenuPrincipal[indice].transform.position, cursorSpeed * Time.deltaTime);

        // The selected option is highlighted by switching its font on every frame.
        for (int i = 0; i < opcionesMenuPrincipal.Length; i++)
        {
            if (i == indice)
            {
                opcionesMenuPrincipal[i].GetComponent<TextMeshProUGUI>().font = fuentes[1];
            }
            else
            {
                opcionesMenuPrincipal[i].GetComponent<TextMeshProUGUI>().font = fuentes[0];
            }
        }

        //opciones del menú
        //jugar
        if (submit)
        {
            if (indice == 0) animatorPanel.Play("TransicionMenu 2");
            // Application.Quit has no effect inside the Unity editor.
            if (indice == 1) Application.Quit();
        }

        //animación del panel
        if (animatorPanel.GetCurrentAnimatorStateInfo(0).IsName("TransicionMenu 2"))
        {
            // normalizedTime reaching 1 means the transition has played through once.
            if (animatorPanel.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                //stop a la música y seleccionar la nueva música
                musica.Stop();
                musica.clip = sonido;
                musica.volume = 0.6f;
                musica.Play();
                // After the load, the active scene name changes, so MainMenu stops running and the
                // load is not repeated.
                SceneManager.LoadScene("Demo A");
            }
        }

    }

}
