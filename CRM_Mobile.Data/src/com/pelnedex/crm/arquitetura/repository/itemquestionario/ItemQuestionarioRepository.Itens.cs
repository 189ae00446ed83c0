using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.itemquestionario;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionario
{
    public partial class ItemQuestionarioRepository
    {
        /// <summary>
        /// The ORDEM after the last item of the questionnaire; 1 for a questionnaire with no items.
        /// </summary>
        public decimal? getNextOrdem(long idQuestionario)
        {
            return ExecuteScalar<decimal>("SELECT COALESCE(MAX(ORDEM), 0) + 1 FROM ITEMQUESTIONARIO WHERE IDQUESTIONARIO = ?", new object[] { idQuestionario });
        }

        /// <summary>
        /// The options of the item go first, since they refer to it.
        /// </summary>
        public bool deleteItemQuestionario(long idItemQuestionario)
        {
            Delete("OPCAOITEMQUESTIONARIO", "IDITEMQUESTIONARIO", idItemQuestionario);
            return Delete("ITEMQUESTIONARIO", "IDITEMQUESTIONARIO", idItemQuestionario);
        }

        /// <summary>
        /// Null when no id can be given (the id range is used up); nothing is inserted then.
        /// </summary>
        public decimal? insertItemQuestionario(long idQuestionario, string descricao, bool obrigatorio, decimal ordem)
        {
            long id = DralaTra.getInstance().getNextID("ITEMQUESTIONARIO");
            if (id == 0)
                return null;

            Execute("INSERT INTO ITEMQUESTIONARIO (IDITEMQUESTIONARIO, IDQUESTIONARIO, DESCRICAO, OBRIGATORIO, ORDEM) VALUES (?, ?, ?, ?, ?)",
                    new object[] { id, idQuestionario, descricao, obrigatorio, ordem }, true);
            return id;
        }

        public void updateItemQuestionario(string descricao, bool obrigatorio, decimal ordem, long idItemQuestionario)
        {
            Execute("UPDATE ITEMQUESTIONARIO SET DESCRICAO = ?, OBRIGATORIO = ?, ORDEM = ? WHERE IDITEMQUESTIONARIO = ?",
                    new object[] { descricao, obrigatorio, ordem, idItemQuestionario }, true);
        }

        /// <summary>
        /// Null when no item has this id.
        /// </summary>
        public ItemQuestionario findItemQuestionario(long idItemQuestionario)
        {
            return Select<ItemQuestionario>("SELECT IDITEMQUESTIONARIO, DESCRICAO, OBRIGATORIO, IDQUESTIONARIO, ORDEM, VALORNUMERICO FROM ITEMQUESTIONARIO WHERE IDITEMQUESTIONARIO = ?",
                                            new object[] { idItemQuestionario })?.FirstOrDefault();
        }
    }
}
