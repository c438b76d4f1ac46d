using UnityEngine;

/// <summary>Вагон. A wagon: its type, home train (ft), train now (ftcur), bot (dt) and length.</summary>
public class TrainCollisionMain : MonoBehaviour
{
    public int type;
    public FreeTrain ft;
    public FreeTrain ftcur;
    public DummyTrain dt;
    public float length;
    public Color default_color;

    //Вернуть вагону обычный цвет. Gives the wagon back its own colour.
    public void set_free_to_defaultcolor()
    {
        Renderer rend = GetComponent<Renderer>();
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        block.SetColor(Shader.PropertyToID("_Color"), default_color);
        rend.SetPropertyBlock(block);
    }

    //Нажатие на вагон бота: спросить, что ему делать. A click on a bot's wagon asks what it should do.
    void OnMouseDown()
    {
        if (dt)
        {
            controls c = GameObject.Find("Controls").GetComponent<controls>();
            c.clicked_wagon = this;
            c.SendMessage("select_bot_action_type_window");
        }
    }
}
