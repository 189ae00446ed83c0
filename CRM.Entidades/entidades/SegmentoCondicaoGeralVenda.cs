using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTOCONDICAOGERALVENDA")]
    public class SegmentoCondicaoGeralVenda : SyncEntity
    {
        [Key] [Column("IDSEGMENTOCONDICAOGERALVENDA")]
        public long IDSegmentoCondicaoGeralVenda { get; set; }
        [Column("CONDICOESGERAISPEDIDODEVENDA")]
        public string CondicoesGeraisPedidoDeVenda { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
    }
}
