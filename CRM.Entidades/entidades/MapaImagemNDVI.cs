using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPAIMAGEMNDVI")]
    public class MapaImagemNDVI : SyncEntity
    {
        [Key] [Column("IDMAPAIMAGEMNDVI")]
        public long IDMapaImagemNDVI { get; set; }
        [Column("DATAHORAIMAGEM")]
        public DateTime DataHoraImagem { get; set; }
        [Column("HISTOGRAMA")]
        public string Histograma { get; set; }
        [Column("IDMAPASOLICITACAOIMAGEMNDVI")]
        public long IDMapaSolicitacaoImagemNDVI { get; set; }
        [Column("IMAGEM")]
        public byte[] Imagem { get; set; }
    }
}
