using System;

namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoParceiro
    {
        public string SAFRADESCRICAO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public string PROPRIEDADEDESCRICAO { get; set; }
        public int? STATUS { get; set; }
        public bool VENDADIRETA { get; set; }
        public decimal POTENCIAL { get; set; }
        public decimal QUANTIDADEPOTENCIAL { get; set; }
        public decimal QUANTIDADEESCOADA { get; set; }
        public decimal? VALORESCOADO { get; set; }
        public decimal? CUSTOMERSHARE { get; set; }
        public decimal? QUANTIDADECUSTOMERSHARE { get; set; }
        public string OBSERVACAO { get; set; }
        public long IDUSUARIOCADASTRO { get; set; }
        public long? IDESCOAMENTOPARCEIRO { get; set; }
        public string CODIGO { get; set; }
        public string FILIALDESCRICAO { get; set; }
        public DateTime? DATAFINALIZADO { get; set; }
        public string OBSERVACAOPARCEIRO { get; set; }
    }
}
