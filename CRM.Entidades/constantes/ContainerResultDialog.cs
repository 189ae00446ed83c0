namespace CRM.Entidades.constantes
{
    /// <summary>
    /// The answer a confirmation dialog hands to its callback.
    /// </summary>
    public class ContainerResultDialog
    {
        public DialogResult DialogResult { get; set; }
    }
}
