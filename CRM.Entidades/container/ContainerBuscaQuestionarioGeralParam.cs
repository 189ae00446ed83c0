namespace CRM.Entidades.container
{
    public class ContainerBuscaQuestionarioGeralParam
    {
        public int TipoQuestionario { get; set; }
    }
}
