using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGIAO")]
    public class Regiao : SyncEntity
    {
        [Key] [Column("IDREGIAO")]
        public long IDRegiao { get; set; }
        [Column("AREAABRANGENCIA")]
        public decimal? Areaabrangencia { get; set; }
        [Column("AREAATUACAO")]
        public decimal? Areaatuacao { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("REGIONAL")]
        public string Regional { get; set; }
        [Column("RESTRITO", TypeName = "NUMERIC")]
        public string Restrito { get; set; }
        public override string ToString() => Nome;
    }
}
