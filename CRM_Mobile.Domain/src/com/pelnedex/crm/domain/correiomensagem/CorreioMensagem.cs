/*
 * Holds two mapped message types. CorreioMensagem joins a message's content with one user's read
 * time, and CorreioMensagemUsuario records a user's read time and name for a message.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.correiomensagem {

    /// <summary>
    /// Keyed by IDCORREIOMENSAGEMUSUARIO rather than IDCORREIOMENSAGEM, so several rows can share
    /// one idCorreioMensagem.
    /// </summary>
    public class CorreioMensagem {

        [PrimaryKey, Column("IDCORREIOMENSAGEMUSUARIO")]
        public long idCorreioMensagemUsuario { get; set; }
        [Column("NOME_USUARIO")]
        public string usuario_nome { get; set; }
        /// <summary>
        /// Nullable here but not in CorreioMensagemUsuario, where an unset read time is
        /// DateTime.MinValue.
        /// </summary>
        [Column("DATAHORALEITURA")]
        public DateTime? dataHoraLeitura { get; set; }

        [Column("IDCORREIOMENSAGEM")]
        public long idCorreioMensagem { get; set; }
        [Column("ASSUNTO")]
        public string assunto { get; set; }
        [Column("MENSAGEM")]
        public string mensagem { get; set; }
        [Column("IDTIPODEATENDIMENTO")]
        public long? idTipoDeAtendimento { get; set; }
        [Column("DATAHORALEMBRETE")]
        public DateTime? dataHoraLembrete { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }
        /// <summary>
        /// A decimal, not a bool, so it must be compared numerically.
        /// </summary>
        [Column("COPIAPOREMAIL")]
        public decimal copiaPorEmail { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
    }

    public class CorreioMensagemUsuario {

        /// <summary>
        /// Both ids are nullable, so a row can exist before its keys are assigned.
        /// </summary>
        [PrimaryKey, Column("IDCORREIOMENSAGEMUSUARIO")]
        public long? idCorreioMensagemUsuario { get; set; }
        [Column("IDCORREIOMENSAGEM")]
        public long? idCorreioMensagem { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("DATAHORALEITURA")]
        public DateTime dataHoraLeitura { get; set; }
        [Column("NOME")]
        public String nome { get; set; }
    }
}
