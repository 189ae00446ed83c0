using System;
using SQLite;

namespace com.pelnedex.crm.domain.ocorrenciavistoriaimagem
{
    /// <summary>
    /// Picture of an occurrence or inspection (table OCORRENCIAIDENTIFICADAIMAGEM or VISTORIAIMAGEM,
    /// chosen by the event kind).
    /// </summary>
    public class OcorrenciaVistoriaImagem
    {
        [Column("ID")]
        public long? idVistoriaImagem { get; set; }

        [Column("IDVISTORIA")]
        public long? idVistoria { get; set; }

        [Column("IMAGEM")]
        public byte[] imagem { get; set; }

        [Column("IMAGEMNOME")]
        public string imagemNome { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("ORDEM")]
        public int ordem { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("AREA")]
        public decimal? area { get; set; }

        [Column("PROPRIEDADE")]
        public string propriedade { get; set; }

        [Column("SAFRA")]
        public string safra { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool alteradoOrdem { get; set; }

        [Ignore]
        public bool excluido { get; set; }
    }
}
