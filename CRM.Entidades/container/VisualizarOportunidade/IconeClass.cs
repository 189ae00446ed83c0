namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class IconeClass
    {
        public string ICONE { get; set; }
        public string TITULO { get; set; }
    }
}
