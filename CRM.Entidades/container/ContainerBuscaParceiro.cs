namespace CRM.Entidades.container
{
    public class ContainerBuscaParceiro
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long IDGrupoEmpresarial { get; set; }
        public int Limit { get; set; }
        public string IlikeNomeParceiro { get; set; }
        public System.Collections.Generic.List<CRM.Entidades.entidades.Parceiro> ReturnListParceiro { get; set; }
    }
}
