namespace CRM.Entidades.entidades
{
    public class OportunidadeAtividade
    {
        public object OportunidadeTipoAtividadeEntidade { get; set; }
        public long idoportunidadeTipoAtividade { get; set; }
    }
}
