using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAFISICACOMPLEMENTAR")]
    public class Pessoafisicacomplementar : SyncEntity
    {
        [Key] [Column("IDPESSOAFISICACOMPLEMENTAR")]
        public long IDPessoafisicacomplementar { get; set; }
        [Column("CELULAR")]
        public string Celular { get; set; }
        [Column("DATANASCIMENTOMAE")]
        public DateTime? Datanascimentomae { get; set; }
        [Column("DATANASCIMENTOPAI")]
        public DateTime? Datanascimentopai { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? IDEstadoCivil { get; set; }
        [Column("IDOPERADORA")]
        public long? IDOperadora { get; set; }
        [Column("IDPESSOAFISICA")]
        public long? IDPessoaFisica { get; set; }
        [Column("IDPESSOAFISICACOMPLEMENTARSEQ")]
        public long? Idpessoafisicacomplementarseq { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
    }
}
