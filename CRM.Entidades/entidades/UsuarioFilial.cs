using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOFILIAL")]
    public class UsuarioFilial : SyncEntity
    {
        [Key] [Column("IDUSUARIOFILIAL")]
        public long IDUsuarioFilial { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("ENVIAUSUARIOS")]
        public string Enviausuarios { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? IDUnidadeFederativa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [NotMapped]
        public decimal centroDistribuicao { get; set; }
        [NotMapped]
        public string descricao { get; set; }
        [Column("IDFILIAL")]
        public long idFilial { get; set; }
        [NotMapped]
        public bool vigente { get; set; }
        public override string ToString() => descricao;
    }
}
