namespace IAP
{
    /// <summary>The store's restore button; shown once billing is ready.</summary>
    public class IAPRestore : IAPRestoreBase
    {
        public void OnRestoreButtonClicked()
        {
            if (Restore())
            {
                UIMessage.ShowProgressing();
            }
        }
    }
}
