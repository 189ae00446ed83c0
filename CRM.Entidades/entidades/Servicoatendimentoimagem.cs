using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SERVICOATENDIMENTOIMAGEM")]
    public class Servicoatendimentoimagem : SyncEntity
    {
        [Key] [Column("IDSERVICOATENDIMENTOIMAGEM")]
        public long IDServicoatendimentoimagem { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? Datacadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDSERVICOATENDIMENTO")]
        public long? IDServicoAtendimento { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("IMAGEMDESTAQUE")]
        public decimal? Imagemdestaque { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("SAI")]
        public string Sai { get; set; }
    }
}
