namespace SceneMain.Messengers
{
    /// <summary>
    /// Tells the orcs that the field changed.
    /// </summary>
    public static class OrxMessenger
    {
        /// <summary>
        /// Every tracked orc searches for its target again (inactive ones skip it), so a newly
        /// settled building can draw them.
        /// </summary>
        public static void UpdateTarget()
        {
            foreach (var orx in MainController.Instance.OrxController.Items)
            {
                orx.UpdateTarget();
            }
        }
    }
}
