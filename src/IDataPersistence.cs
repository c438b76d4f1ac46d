/// <summary>Сохраняемые объекты. Marks an object whose data is saved; nothing calls a member.</summary>
public interface IDataPersistence
{
}
