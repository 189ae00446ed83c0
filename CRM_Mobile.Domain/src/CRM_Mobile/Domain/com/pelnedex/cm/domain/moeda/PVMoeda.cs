/*
 * Maps one row under sqlite-net's default table name, with IDPVMoeda and Codigo both starting at
 * -1 and Ativo at true, so a fresh instance is active before any load.
 */
using SQLite;
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.moeda
{
    public class PVMoeda
    {
        /// <summary>
        /// No PrimaryKey attribute is set on this id.
        /// </summary>
        [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; } = -1;

        [Column("CODIGO")]
        public int Codigo { get; set; } = -1;

        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        
        [Column("SIMBOLO")]
        public string Simbolo { get; set; }

        [Column("SIMBOLOAGRUPAMENTO")]
        public string SimboloAgrupamento { get; set; }

        [Column("SIMBOLODECIMAL")]
        public string SimboloDecimal { get; set; }

        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }

        [Column("ATIVO")]
        public bool Ativo { get; set; } = true;

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        /// <summary>
        /// Gives Descricao for display in bound lists; returns null when it is unset.
        /// </summary>
        public override string ToString()
        {
            return Descricao;
        }
    }
}
