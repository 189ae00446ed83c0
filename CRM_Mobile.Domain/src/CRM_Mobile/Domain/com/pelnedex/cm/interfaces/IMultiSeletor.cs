namespace CRM_Mobile.Domain.com.pelnedex.cm.interfaces
{
    /// <summary>
    /// Item shown in a multi-selection list: an identifier, its checked state and display text.
    /// </summary>
    public interface IMultiSeletor
    {
        long Id { get; set; }
        bool Checked { get; set; }

        /// <summary>
        /// Redeclared so that implementations supply the text shown for the item.
        /// </summary>
        string ToString();
    }
}
