namespace Generation
{
    /// <summary>
    /// A generation step on the MapGenerator's object; MapGenerator runs every enabled one in
    /// component order.
    /// </summary>
    public interface IRule
    {
        bool Enabled { get; set; }

        void RuleAction();
    }
}
