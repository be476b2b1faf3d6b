namespace SceneMain.Prefabs
{
    /// <summary>
    /// What an AimComponent reports to: the health fraction after each change, and death.
    /// </summary>
    public interface IMortal
    {
        void Die();
        void DamageState(float procent);
    }
}
