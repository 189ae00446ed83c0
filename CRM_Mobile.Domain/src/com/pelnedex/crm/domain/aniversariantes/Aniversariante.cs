/*
 * Maps one birthday entry keyed by partner id, so a partner appears at most once in the table. It
 * holds name, age, birth date kept as text, contact details, a decimal type code and two contact
 * names, and displays as its name.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.aniversariantes
{
    public class Aniversariante
    {
        [PrimaryKey]
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("NOME")]
        public string nome { get; set; }

        [Column("IDADE")]
        public long idade { get; set; }

        /// <summary>
        /// Stored as a string, so any date parsing or ordering happens outside this class.
        /// </summary>
        [Column("DATANASCIMENTO")]
        public string datanascimento { get; set; }

        [Column("TELEFONE")]
        public string telefone { get; set; }

        [Column("ENDERECO")]
        public string endereco { get; set; }

        [Column("cidade")]
        public string cidade { get; set; }

        [Column("EMAIL")]
        public string email { get; set; }

        [Column("TIPOANIVERSARIANTE")]
        public decimal TipoAniversariante { get; set; }

        [Column("CONTATO")]
        public String contato { get; set; }

        [Column("CONTATOPARCEIRO")]
        public String contatoParceiro { get; set; }

        public override string ToString()
        {
            return nome;
        }
    }
}
