/*
 * Maps an expense exception for a user, expense or business group, with a whole-number value, a
 * validity window and registration data; all three scoping ids are nullable.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.excecaodespesa
{
    public class ExcecaoDeDespesa
    {
        [PrimaryKey]
        [Column("IDEXCECAODEDESPESA")]
        public long IDExcecaoDeDespesa { get; set; } = -1;

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("IDDESPESA")]
        public long? IDDespesa { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }

        [Column("VALOR")]
        public long Valor { get; set; }

        /// <summary>
        /// Set to the device's local current time when the object is constructed, and overwritten
        /// with the stored value when the ORM loads a row.
        /// </summary>
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; } = DateTime.Now;

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
