using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacao
{

    /// <summary>
    /// Classe da Entidade de Analise das Solicitacoes
    /// </summary>
    public class SolicitacaoAnalise
    {

        /// <summary>
        /// Id Associado com a Solicitacao
        /// </summary>
        [Column("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }

        /// <summary>
        /// Id de Analise da Solicitacao
        /// </summary>
        [Column("IDSOLICITACAOANALISE")]
        public long IDSolicitacaoAnalise { get; set; } = -1;

        /// <summary>
        /// Indica que Solicitacao foi Procedente (Válida)
        /// </summary>
        [Column("PROCEDENTE")]
        public bool? Procedente { get; set; }

        /// <summary>
        /// Indica que Solicitacao foi Improcedente (Inválida)
        /// </summary>
        [Column("IMPROCEDENTE")]
        public bool? Improcedente { get; set; }

        /// <summary>
        /// Descricao associada a Validacao da Solicitacao
        /// </summary>
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Data e Hora da Criacao do Registro de Validacao
        /// </summary>
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        /// <summary>
        /// Id do Usuario que efetuou a Validacao da Solicitacao
        /// </summary>
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        /// <summary>
        /// Nome do Usuario que efetuou a Validacao da Solicitacao
        /// </summary>
        [Column("NOMEUSUARIO")]
        public string NomeUsuario { get; set; }
    }

}
