/*
 * Holds one SQLite row of Filho data linked to a person row through idPessoafisica, with name,
 * birth date and the CPF, RG and issuing-body document fields.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.filho
{
    public class Filho
    {
        [ColumnAttribute("IDFILHO")]
        public long idFilho { get; set; }
        [ColumnAttribute("IDPESSOAFISICA")]
        public long idPessoafisica { get; set; }
        [ColumnAttribute("NOME")]
        public string nome { get; set; }
        [ColumnAttribute("DATANASCIMENTO")]
        public DateTime dataNascimento { get; set; }
        [ColumnAttribute("CPF")]
        public string cpf { get; set; }
        [ColumnAttribute("RG")]
        public string rg { get; set; }
        [ColumnAttribute("ORGAOEXPEDIDOR")]
        public string orgaoExpedidor { get; set; }
        /// <summary>
        /// novo, excluido and alterado are plain flags with no column attribute, set apart from the
        /// mapped fields above.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
