using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerFiltroResponderAvaliacaoCampoDemonstrativo
    {
        public List<long> IDsUsuariosHierarquia { get; set; }
        public bool FiltrarPorUsuarioCadastro { get; set; }
        public long? IDProduto { get; set; }
        public long Situacao { get; set; }
        public long? IDParceiro { get; set; }
    }
}
