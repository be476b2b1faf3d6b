namespace GameData
{
    /// <summary>
    /// A model loaded from its own file, keyed by Code.
    /// </summary>
    public interface IModel
    {
        string Code { get; set; }
    }
}
