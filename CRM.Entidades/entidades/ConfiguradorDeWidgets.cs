using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEWIDGETS")]
    public class ConfiguradorDeWidgets : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEWIDGETS")]
        public long IDConfiguradorDeWidgets { get; set; }
        [Column("DATACOPIA")]
        public DateTime? DataCopia { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
        [Column("IDUSUARIODACOPIA")]
        public long? IDUsuarioDaCopia { get; set; }
        [Column("IDUSUARIOORIGEM")]
        public long? IDUsuarioOrigem { get; set; }
        [Column("IDUSUARIODESTINO")]
        public long? IdUsuarioDestino { get; set; }
        [Column("ITEMCOPIADO")]
        public string ItemCopiado { get; set; }
    }
}
