/*
 * Maps one attachment row of a Solicitacao, holding the file bytes, its name, a note and creation
 * and change timestamps.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.solicitacaoanexo
{
    public class SolicitacaoAnexo
    {

        [ColumnAttribute("IDSOLICITACAOANEXO")]
        public long IDSolicitacaoAnexo { get; set; } = -1;

        [ColumnAttribute("IDSOLICITACAO")]
        public long IDSolicitacao { get; set; }

        /// <summary>
        /// Anexo holds the whole file as a byte array.
        /// </summary>
        [ColumnAttribute("ANEXO")]
        public byte[] Anexo { get; set; }

        [ColumnAttribute("ANEXONOME")]
        public string AnexoNome { get; set; }

        [ColumnAttribute("OBSERVACAO")]
        public string Observacao { get; set; }


        /// <summary>
        /// DataModificacao is nullable, while an unset DataHoraCadastro holds DateTime.MinValue.
        /// </summary>
        [ColumnAttribute("DATAMODIFICACAO")]
        public DateTime? DataModificacao { get; set; }

        [ColumnAttribute("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

    }
}
