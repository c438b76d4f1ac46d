/*
 * Drives the main menu panel: a reusable two-button dialog wired from scene objects, a quit
 * confirmation built on it, and hiding of menu buttons depending on the build. Start must run
 * before any dialog is shown, because it caches the buttons and texts that dialog_window writes
 * to. Each time the panel is enabled after Start, it reapplies the current language. On every
 * enable it also hides ad, privacy and social buttons according to flags on Advertisment.AD.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контроллер панели главного меню (Panel_Menu).
/// Диалог выхода, обновление языка и скрытие кнопок рекламы, приватности и соцсетей.
/// </summary>
public class Panel_Menu : MonoBehaviour
{
    /// <summary>
    /// Stays false during the first OnEnable, which Unity calls before Start, so the language
    /// refresh runs only on later re-enables.
    /// </summary>
    private bool started;
    private GameObject dialog_panel; //Окно диалога
    private GameObject dialog_panel_single_button;

    private CanvasGroup dialog_interface; //Отображение диалога
    private Button dialog_btn1; //Кнопка 1
    private Button dialog_btn2; //Кнопка 2
    private Button dialog_close_btn; //Кнопка закрытия
    private Button dialog_btn_single_button; //Если одна кнопка

    private Text dialog_text; //Текст диалога
    private Text dialog_btn1_text; //Текст кнопки 1
    private Text dialog_btn2_text; //Текст кнопки 2
    private Text dialog_text_single_button;
    private Text dialog_btn_text_single_button;
    void Start()
    {
        started = true;
        // The panel is activated briefly because GameObject.Find only returns active objects. Its
        // children are looked up by name and then the panel is hidden again.
        dialog_panel = GameObject.Find("Canvas").transform.Find("Panel_Dialog").gameObject;
        dialog_panel.SetActive(true);
        dialog_interface = GameObject.Find("Panel_Dialog").GetComponent<CanvasGroup>();
        dialog_close_btn = GameObject.Find("Button_Close").GetComponent<Button>();
        dialog_btn1 = GameObject.Find("Button_1").GetComponent<Button>();
        dialog_btn2 = GameObject.Find("Button_2").GetComponent<Button>();
        dialog_text = GameObject.Find("Text_Message").GetComponent<Text>();
        dialog_btn1_text = GameObject.Find("Text_btn1").GetComponent<Text>();
        dialog_btn2_text = GameObject.Find("Text_btn2").GetComponent<Text>();
        dialog_panel.SetActive(false);
    }

    /// <summary>
    /// Fills the texts, rebinds both buttons and shows the panel. close_button decides whether the
    /// close button is shown and bound to close_dialog_window.
    /// </summary>
    private void dialog_window(string text, string button1_text, string button2_text, UnityEngine.Events.UnityAction btn1_event, UnityEngine.Events.UnityAction btn2_event, bool close_button)
    {

        dialog_panel.SetActive(true);
        dialog_text.text = text;
        dialog_btn1_text.text = button1_text;
        dialog_btn2_text.text = button2_text;

        dialog_btn1.interactable = true;
        dialog_btn2.interactable = true;
        // Clearing listeners first keeps callbacks from an earlier dialog from firing alongside
        // the new ones.
        dialog_btn1.onClick.RemoveAllListeners();
        dialog_btn2.onClick.RemoveAllListeners();
        dialog_btn1.onClick.AddListener(btn1_event);
        dialog_btn2.onClick.AddListener(btn2_event);

        if (close_button)
        {
            dialog_close_btn.gameObject.SetActive(true);
            dialog_close_btn.onClick.RemoveAllListeners();
            dialog_close_btn.onClick.AddListener(close_dialog_window);
        }
        else
        {
            dialog_close_btn.gameObject.SetActive(false);
        }
        dialog_interface.alpha = 1f;
        dialog_interface.interactable = true;
    }

    private void close_dialog_window()
    {
        // Hides the dialog both through the CanvasGroup and by deactivating the panel, undoing
        // what dialog_window set.
        dialog_interface.alpha = 0f;
        dialog_interface.interactable = false;
        dialog_panel.SetActive(false);
    }

    public void exit_window()
    {
        // Button 1 quits the application and button 2 just closes the dialog. No close button is
        // shown.
        dialog_window(LocalDictionary.dictionary["quit"], LocalDictionary.dictionary["okay"], LocalDictionary.dictionary["cancel"], exit, close_dialog_window, false);
    }

    private void exit()
    {
        Application.Quit();
    }
    private void OnEnable()
    {
        if (started)
        {
            GameObject.Find("Canvas").GetComponent<LocalizeMain>().SetCurrentLanguage(LocalDictionary.CurrentLanguage);
        }
        // With no Advertisment.AD instance, nothing is hidden.
        if (Advertisment.AD != null)
        {
            if (Advertisment.AD.noadv || Advertisment.AD.Is_Chinese)
            {
                // The ad button is deactivated only when Find returns it, since Find returns null
                // for an inactive or absent object.
                if (GameObject.Find ("Button_Ad")) { GameObject.Find("Button_Ad").SetActive(false); }
                GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Privacy_Protection_Settings").gameObject.SetActive(false);
            }

            // The Chinese privacy and terms buttons stay visible only when Is_Chinese is true and
            // For_Distribution is false. Every other combination hides them in one branch or the
            // other.
            if (Advertisment.AD.Is_Chinese || Advertisment.AD.For_Distribution)
            {
                if (GameObject.Find ("Button_Soc_Discord"))
                {
                    GameObject.Find("Button_Soc_Discord").SetActive(false);
                    GameObject.Find("Button_Soc_Icq").SetActive(false);
                    GameObject.Find("Button_Soc_Telegram").SetActive(false);
                    GameObject.Find("Button_Soc_Vk").SetActive(false);
                }
                GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Privacy_Settings").gameObject.SetActive(false);
                if (Advertisment.AD.For_Distribution)
                {
                    GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Show_Privacy_Chinese").gameObject.SetActive(false);
                    GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Show_Terms_Chinese").gameObject.SetActive(false);
                }
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Show_Privacy_Chinese").gameObject.SetActive(false);
                GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu").Find("Button_Show_Terms_Chinese").gameObject.SetActive(false);
            }
        }
    }
}
