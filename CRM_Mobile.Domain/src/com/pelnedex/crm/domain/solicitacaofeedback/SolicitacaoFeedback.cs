/*
 * Stores a client's feedback on a solicitation: return date, description, integer rating and the
 * user who recorded it, with IDSolicitacaoFeedback starting at -1.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacaofeedback
{
    public class SolicitacaoFeedback
    {
        [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }

        [Column("IDSOLICITACAOFEEDBACK")]
        public long IDSolicitacaoFeedback { get; set; } = -1;

        [Column("DATARETORNOCLIENTE")]
        public DateTime DataRetornoCliente { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }

        [Column("NOMEUSUARIO")]
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Nullable while NomeUsuario is free text, so a feedback can carry a name with no user id.
        /// </summary>
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
    }
}
