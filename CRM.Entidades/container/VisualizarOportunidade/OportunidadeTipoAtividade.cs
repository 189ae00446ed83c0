using System;

namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class OportunidadeTipoAtividade
    {
        public string idoportunidadeAtividade { get; set; }
        public long idoportunidadeTipoAtividade { get; set; }
        public long? IDOPORTUNIDADE { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDCONTATO { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public string DURACAO { get; set; }
        public decimal? CONCLUIDA { get; set; }
        public long? IDUSUARIO { get; set; }
        public long? IDUSUARIORESPONSAVEL { get; set; }
        public string TITULO { get; set; }
        public string ATRASADA { get; set; }
        public string ICONE { get; set; }
    }
}
