using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADO")]
    public class UsuarioContratado : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADO")]
        public long IDUsuarioContratado { get; set; }
        /// <summary>Until this date the users work without a licence (initial tolerance).</summary>
        [Column("DATATOLERANCIAINICIAL")]
        public DateTime? DataToleranciaInicial { get; set; }
        /// <summary>Days the device may go without reaching the central (a finished sync).</summary>
        [Column("TEMPOSEMCONTATOCOMACENTRAL")]
        public int? TempoSemContatoComACentral { get; set; }
        [NotMapped]
        public List<UsuarioContratadoUsuarioCRM> UsuarioContratadoUsuarioCRMList { get; set; }
    }
}
