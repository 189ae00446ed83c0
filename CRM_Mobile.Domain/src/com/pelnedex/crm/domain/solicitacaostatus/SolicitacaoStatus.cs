/*
 * Maps one SolicitacaoStatus row tying a Solicitacao, a status and a user together with a
 * description and creation time.
 */
using System;
using SQLite;


namespace com.pelnedex.crm.domain.solicitacaostatus
{
    public class SolicitacaoStatus
    {
        [ColumnAttribute("IDSOLICITACAOSTATUS")]
        public long IDSolicitacaoStatus { get; set; } = -1;


        /// <summary>
        /// IDStatusSolicitacao is a different column from IDSolicitacaoStatus above; the words are
        /// in swapped order.
        /// </summary>
        [ColumnAttribute("IDSTATUSSOLICITACAO")]
        public long IDStatusSolicitacao { get; set; }

        [ColumnAttribute("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }

        [ColumnAttribute("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string Descricao { get; set; }

        [ColumnAttribute("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

    }
}
