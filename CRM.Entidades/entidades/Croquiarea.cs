using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREA")]
    public class Croquiarea : SyncEntity
    {
        [Key] [Column("IDCROQUIAREA")]
        public long idcroquiarea { get; set; }
        [Column("AREASEMPROPRIEDADE")]
        public decimal? Areasempropriedade { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public double Halqueire { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [NotMapped]
        public List<Croquiareaponto> Pontos { get; set; }
    }
}
