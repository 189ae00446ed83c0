/*
 * Maps one FaixaEtariaEspecie row, keyed by IDFaixaEtariaEspecie, to SQLite through sqlite-net.
 * Ativo is stored as an int, not a bool.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal
{
    public class FaixaEtariaEspecie
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDFAIXAETARIAESPECIE")]
        public long IDFaixaEtariaEspecie { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("ATIVO")]
        public int Ativo { get; set; }

        [SQLite.Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [SQLite.Column("CHAVEERP")]
        public string ChaveERP { get; set; }

        [SQLite.Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }

        /// <summary>
        /// Returns Descricao so the object shows as its description when rendered as text. It
        /// returns null while Descricao is unset.
        /// </summary>
        public override String ToString()
        {
            return Descricao;
        }
    }
}
