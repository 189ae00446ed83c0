using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR")]
    public class Formulador : SyncEntity
    {
        [Key] [Column("IDFORMULADOR")]
        public long IDFormulador { get; set; }
        [Column("AGRICOLA")]
        public string Agricola { get; set; }
        [NotMapped]
        public string Cidade { get; set; }
        [NotMapped]
        public string Codificacao { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [NotMapped]
        public string Endereco { get; set; }
        [NotMapped]
        public string Filial { get; set; }
        [Column("FORMULACAO")]
        public string Formulacao { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDEMBALAGEM")]
        public long? IDEmbalagem { get; set; }
        [Column("IDLINHAPRODUTO")]
        public long? IDLinhaProduto { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [NotMapped]
        public string Parceiro { get; set; }
        [Column("TIPOFRETE")]
        public int? TipoFrete { get; set; }
    }
}
