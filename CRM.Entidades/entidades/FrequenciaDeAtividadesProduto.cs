using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FREQUENCIADEATIVIDADESPRODUTO")]
    public class FrequenciaDeAtividadesProduto : SyncEntity
    {
        [Key] [Column("IDFREQUENCIADEATIVIDADESPRODUTO")]
        public long IDFrequenciaDeAtividadesProduto { get; set; }
        [Column("DIASPARARECORRENCIAPRODUTO")]
        public int? Diaspararecorrenciaproduto { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDFREQUENCIADEATIVIDADES")]
        public long? IDFrequenciaDeAtividades { get; set; }
        [Column("IDFREQUENCIADEATIVIDADESDOPARCEIRO")]
        public long? IDFrequenciaDeAtividadesDoParceiro { get; set; }
        [Column("IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO")]
        public long? IDFrequenciaDeAtividadesLocalFaturamentoProduto { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
    }
}
