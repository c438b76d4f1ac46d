using UnityEngine;

/// <summary>Поезд игрока. The player's train, as the mission controller reads it.</summary>
public class TrainMain : MonoBehaviour
{
    public bool allow_door_open = true;
    public bool is_electric;
    public int station_number_cur; // 1-based, 0 between stations
    public float length;
    public float engine_force_mult = 1f;
    public float engine_force_cur; // тяга; the engine's force now
    public float engine_force_ext; // внешняя сила; a force from outside, as a push
    public float power_mult = 1f; // питание от сети; the power that reaches an electric engine
    public float resource = 1f; // износ; 1 is new
    public float speed;
    public bool broken;

    //Поломка: двигатель не даёт тяги. A breakdown: the engine gives no force.
    public void BrakedownTrain()
    {
        broken = true;
        engine_force_mult = 0;
        engine_force_cur = 0;
    }
}
