/*
 * Maps a Fornecedor row with id, code and description, plus unmapped flags for edit and selection
 * state; ToString builds a label from code and description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.fornecedor
{
    public class Fornecedor
    {
        [ColumnAttribute("IDFORNECEDOR")]
        public long idFornecedor
        {
            get;
            set;
        }

        [ColumnAttribute("DESCRICAO")]
        public string Descricao
        {
            get;
            set;
        }

        [ColumnAttribute("CODIGO")]
        public string Codigo
        {
            get;
            set;
        }

        public bool novo { get; set; }

        public bool excluido { get; set; }

        public bool alterado { get; set; }

        public bool check { get; set; }

        public bool salvo { get; set; }

        public override string ToString()
        {
            // With Codigo "12" and Descricao "Adubo" this gives "12 - Adubo"; a null or empty
            // Codigo yields Descricao alone.
            if (string.IsNullOrEmpty(Codigo))
            {
                return Descricao;
            }
            else
            {
                return Codigo + " - " + Descricao;
            }
        }
    }
}
