/*
 * Stores one hour-meter reading of a machine as text, with a description, the registering user and
 * time, plus four state flags.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.maquinahorimetro
{
    public class MaquinaHorimetro
    {
        [PrimaryKey]
        [Column("IDMAQUINAHORIMETRO")]
        public long idMaquinaHorimetro { get; set; }

        [Column("IDMAQUINA")]
        public long idMaquina { get; set; }

        /// <summary>
        /// Held as a string, not a number.
        /// </summary>
        [Column("HORIMETRO")]
        public string horimetro { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime dataHoraCadastro { get; set; }

        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }

        /// <summary>
        /// novo, alterado, excluido and transferido carry no Column attribute, and nothing in this
        /// class sets them.
        /// </summary>
        public bool novo { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
        public bool transferido { get; set; }
    }
}
