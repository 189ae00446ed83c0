namespace CRM.Entidades.container
{
    /// <summary>
    /// A family of the order's margin: an item or a product class the order holds, with the
    /// class as the barter campaign sets it.
    /// </summary>
    public class ContainerCalculaMargemFamilia
    {
        public ContainerCalculaMargemItem Item { get; set; }
        public ContainerCalculaMargemClasse Classe { get; set; }
        public ContainerCalculaMargemClasseCampanha ClasseCampanha { get; set; }
    }
}
