/*
 * Declares two plain classes without SQLite column mapping: a note attachment holding file bytes,
 * name and timestamps, and a note on a Solicitacao with status, creator, current and previous user
 * ids and names, and an optional feedback value.
 */
using System;

namespace com.pelnedex.crm.domain.solicitacaonota
{
    public class SolicitacaoNotaAnexo
    {

        public long IDSolicitacaoNotaAnexo { get; set; } = -1;

        public long IDSolicitacaoNota { get; set; }

        public byte[] Anexo { get; set; }

        public string AnexoNome { get; set; }

        public string Observacao { get; set; }

        public DateTime? DataModificacao { get; set; }

        public DateTime DataHoraCadastro { get; set; }

    }

    public class SolicitacaoNota
    {
        /// <summary>
        /// Instance is static, so one object value is shared by every caller in the process rather
        /// than stored per note.
        /// </summary>
        public static object Instance { get; set; }

        public long IDSolicitacaoNota { get; set; } = -1;

        public long IDSolicitacao { get; set; }

        public long IDSolicitacaoStatus { get; set; }

        public string Descricao { get; set; }

        public long? IDUsuario { get; set; }

        public long? IDUsuarioCriador { get; set; }

        public long? IDUsuarioAnterior { get; set; }

        public string NomeUsuarioAnterior { get; set; }

        public string NomeUsuarioCriador { get; set; }

        public string NomeUsuario { get; set; }

        public string DescricaoSolicitacaoStatus { get; set; }

        public DateTime DataHoraCadastro { get; set; }

        public int? Feedback { get; set; }

    }
}
