using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PREPLANTIO")]
    public class PrePlantio : SyncEntity
    {
        [Key] [Column("IDPREPLANTIO")]
        public long IDPrePlantio { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [Column("IDCULTURAANTERIOR")]
        public long IDCulturaAnterior { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
