using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("UNIDADEFEDERATIVA")]
    public class UnidadeFederativa : SyncEntity
    {
        [Key] [Column("IDUNIDADEFEDERATIVA")]
        public long idUnidadeFederativa { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("ENVIAUSUARIOS")]
        public string Enviausuarios { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPAIS")]
        public long? IDPais { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [Column("SIGLADESCRICAO")]
        public string SiglaDescricao { get; set; }
        [Column("UF")]
        public string Uf { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [NotMapped] [JsonIgnore]
        public string sigla { get => Sigla; set => Sigla = value; }
    }
}
