/*
 * Holds the mission controller's level data, its run flags and its UI references. Start resolves
 * the UI by name, briefly activating hidden panels so GameObject.Find can reach what they hold. It
 * then wires the restart, menu, target type and banner buttons, and starts the power check
 * coroutine, plus the breakdown one if train_breakdown is set. Update only advances timer.
 * messages, minimap and set_target_to_freetrain use fields that Start fills, so they fail before
 * it runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Контроллер миссии: поля, поиск интерфейса и общие методы.
/// The rest of the mission controller: the level data the scene fills, the UI found in Start.
/// </summary>
public partial class controls
{
    // Данные уровня, заполняются сценой. Level data, filled by the scene as the inspector would.
    public TrainMain train;
    public PathAnalizer pathanalizer;
    public GameObject[] trains;
    public Targets[] targets;
    /// <summary>
    /// This is an index into targets and starts at 1. set_target_to_freetrain reads targets at this
    /// index, so it must stay below targets.Length.
    /// </summary>
    public int currentTarget = 1;
    public int last_train_id;
    public bool level_with_sorting_hill;
    public bool train_breakdown;
    public float timeMult = 1f;
    /// <summary>
    /// Mission time, advanced in Update and scaled by timeMult.
    /// </summary>
    public float timer;

    private bool target_path_reserved;
    private bool check_target_pereodicaly_running;
    private bool generate_random_passenger_task_running;
    private bool generate_random_sorting_task_running;
    private bool generate_random_task_running;
    private bool breakdown_coroutine_running;
    private bool breakdown_help_showed;
    private bool minimap_enabled;
    private float lastmessagetime = -100;
    internal FreeTrain freetrain_temp; // выбранный состав; set by a click on it
    internal TrainCollisionMain clicked_wagon;
    /// <summary>
    /// These waits are made once and yielded again each time.
    /// </summary>
    private readonly WaitForSeconds delay_5sec = new WaitForSeconds(5.0f);
    private readonly WaitForSeconds fuel_check_delay = new WaitForSeconds(1.0f);

    // Интерфейс. The UI, found by name in Start.
    private GameObject messagesPanel;
    private GameObject minimap_panel;
    private GameObject dialog_panel;
    private CanvasGroup dialog_interface;
    private BoxCollider dialog_interface_box_collider;
    private Button dialog_btn1;
    private Button dialog_btn2;
    private Button dialog_btn_close;
    private RectTransform dialog_btn1_rect;
    private Text dialog_text;
    private Text dialog_btn1_text;
    private Text dialog_btn2_text;
    private GameObject dialog_panel_v2;
    private Button dialog_v2_btn1;
    private Button dialog_v2_btn2;
    private Button dialog_v2_btn3;
    private Text dialog_v2_text;
    private Text dialog_v2_btn1_text;
    private Text dialog_v2_btn2_text;
    private Text dialog_v2_btn3_text;
    private Button banner;
    private GameObject recover_parent;
    private Slider recover_slider;
    private Slider fuel_slider;
    private GameObject returnobj;
    private SignalArrow signal_arrow_on_screen;
    private TargetWagonsIndicator target_wagons_indicator;
    private MissionProgress missionProgress;

    void Start()
    {
        // Скрытые окна включаются на время поиска, так как GameObject.Find видит только активные.
        // Hidden windows are switched on for the lookups, as Panel_Menu does, and hidden again.
        Transform canvas = GameObject.Find("Canvas").transform;
        // Transform.Find reaches Canvas's direct children even when they are hidden, so the panels
        // can be found before they are switched on.
        dialog_panel = canvas.Find("Panel_Dialog").gameObject;
        dialog_panel_v2 = canvas.Find("Panel_Dialog_v2").gameObject;
        messagesPanel = canvas.Find("Panel_Messages").gameObject;
        minimap_panel = canvas.Find("Minimap").gameObject;
        recover_parent = canvas.Find("Recover").gameObject;
        // Without this, GameObject.Find below returns null for Button_1, Text_Message, the v2
        // parts and Recover_Slider, and calling GetComponent on null throws.
        dialog_panel.SetActive(true);
        dialog_panel_v2.SetActive(true);
        recover_parent.SetActive(true);

        dialog_interface = dialog_panel.GetComponent<CanvasGroup>();
        dialog_interface_box_collider = dialog_panel.GetComponent<BoxCollider>();
        // GameObject.Find returns the first active object with the given name, so these names must
        // be unique among active objects. The v2 panel's parts have their own names, so they don't
        // clash.
        dialog_btn1 = GameObject.Find("Button_1").GetComponent<Button>();
        dialog_btn2 = GameObject.Find("Button_2").GetComponent<Button>();
        dialog_btn_close = GameObject.Find("Button_Close").GetComponent<Button>();
        dialog_btn1_rect = dialog_btn1.GetComponent<RectTransform>();
        dialog_text = GameObject.Find("Text_Message").GetComponent<Text>();
        dialog_btn1_text = GameObject.Find("Text_btn1").GetComponent<Text>();
        dialog_btn2_text = GameObject.Find("Text_btn2").GetComponent<Text>();
        dialog_v2_btn1 = GameObject.Find("Button_v2_1").GetComponent<Button>();
        dialog_v2_btn2 = GameObject.Find("Button_v2_2").GetComponent<Button>();
        dialog_v2_btn3 = GameObject.Find("Button_v2_3").GetComponent<Button>();
        dialog_v2_text = GameObject.Find("Text_Message_v2").GetComponent<Text>();
        dialog_v2_btn1_text = GameObject.Find("Text_v2_btn1").GetComponent<Text>();
        dialog_v2_btn2_text = GameObject.Find("Text_v2_btn2").GetComponent<Text>();
        dialog_v2_btn3_text = GameObject.Find("Text_v2_btn3").GetComponent<Text>();
        recover_slider = GameObject.Find("Recover_Slider").GetComponent<Slider>();
        fuel_slider = GameObject.Find("Fuel_Slider").GetComponent<Slider>();
        banner = GameObject.Find("Banner").GetComponent<Button>();
        returnobj = GameObject.Find("ReturnObj");
        signal_arrow_on_screen = GameObject.Find("Signal_Arrow").GetComponent<SignalArrow>();
        target_wagons_indicator = GameObject.Find("Target_Wagons_Indicator").GetComponent<TargetWagonsIndicator>();
        missionProgress = GameObject.Find("Mission_Progress").GetComponent<MissionProgress>();

        // The panels are hidden again in the same call, so they show only when a window opens
        // them.
        dialog_panel.SetActive(false);
        dialog_panel_v2.SetActive(false);
        recover_parent.SetActive(false);

        // The scene gives these buttons no listener; they are wired only here.
        banner.onClick.AddListener(BannerAction);
        GameObject.Find("Button_Restart").GetComponent<Button>().onClick.AddListener(restart_window);
        GameObject.Find("Button_To_Menu").GetComponent<Button>().onClick.AddListener(exit_to_menu_question_window);
        GameObject.Find("Button_Target_Type").GetComponent<Button>().onClick.AddListener(select_target_type_window);

        StartCoroutine(train_power_check_coroutine());
        // The scene must set train_breakdown before Start runs; mission_1 leaves it false.
        if (train_breakdown)
        {
            StartCoroutine(Breakdown_Coroutine());
        }
    }

    void Update()
    {
        // For example, timeMult 2 with a 0.5 second frame adds 1 to timer.
        timer += Time.deltaTime * timeMult;
    }

    //Показать или скрыть панель сообщений
    public void messages()
    {
        // Toggles on the panel's own flag: one call shows it and the next hides it.
        messagesPanel.SetActive(!messagesPanel.activeSelf);
    }

    //Показать или скрыть миникарту. The second flag is the caller's; this code doesn't read it.
    public void minimap(bool show, bool from_button)
    {
        minimap_enabled = show;
        minimap_panel.SetActive(show);
    }

    //Стрелка указывает на поезд грузовой задачи. The arrow points at the freight target's train.
    private void set_target_to_freetrain()
    {
        // Targets made with the two-argument constructor have no train, and SignalArrow then
        // clears its text.
        signal_arrow_on_screen.Set_Train_to_Display(targets[currentTarget].train);
    }

    private void generate_random_passenger_task_run()
    {
        // The second argument is the station the player's train stands at, which is 0 between
        // stations.
        StartCoroutine(generate_random_passenger_task(2, train.station_number_cur));
        close_dialog_window_v2();
    }

    private void quick_restart()
    {
        // Loads the active scene again by its name.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SaveUserPrefs()
    {
        PlayerPrefs.Save();
    }

    public void InvokeSaveUserPrefs()
    {
        // Runs SaveUserPrefs 0.1 seconds later, found by name, so renaming that method means
        // changing this string too.
        Invoke("SaveUserPrefs", 0.1f);
    }

    public void InvokeSavePointsPref()
    {
        // Schedules the same save as InvokeSaveUserPrefs.
        Invoke("SaveUserPrefs", 0.1f);
    }
}
