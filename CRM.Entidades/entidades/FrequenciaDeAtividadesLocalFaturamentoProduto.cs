using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO")]
    public class FrequenciaDeAtividadesLocalFaturamentoProduto : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO")]
        public long IDFrequenciaDeAtividadesLocalFaturamentoProduto { get; set; } = -1;
        [Column("IDFREQUENCIADEATIVIDADES")]
        public long IDFrequenciaDeAtividades { get; set; }
        [Column("IDFREQUENCIADEATIVIDADESDOPARCEIRO")]
        public long IDFrequenciaDeAtividadesDoParceiro { get; set; }
        [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [NotMapped]
        public List<FrequenciaDeAtividadesProduto> listaFrequenciaDeAtividadesProduto { get; set; }
    }
}
