/*
 * Maps a TipoDeEspecieFlorestal row to SQLite through sqlite-net. The row is keyed by
 * IDTipoDeEspecieFlorestal and scoped by IDGrupoEmpresarial, and it carries an int code, an int
 * Ativo flag, an ERP key and an optional registration date.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal
{
    public class TipoDeEspecieFlorestal
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDTIPODEESPECIEFLORESTAL")]
        public long IDTipoDeEspecieFlorestal { get; set; }

        [SQLite.Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [SQLite.Column("CODIGO")]
        public int Codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("ATIVO")]
        public int Ativo { get; set; }

        [SQLite.Column("CHAVEERP")]
        public string ChaveERP { get; set; }

        [SQLite.Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }

        /// <summary>
        /// Shows only Descricao, not Codigo, when the object is rendered as text.
        /// </summary>
        public override String ToString()
        {
            return Descricao;
        }
    }
}
