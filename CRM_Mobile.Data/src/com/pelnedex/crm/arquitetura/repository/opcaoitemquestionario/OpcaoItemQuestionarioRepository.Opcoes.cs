using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.opcaoitemquestionario;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.opcaoitemquestionario
{
    public partial class OpcaoItemQuestionarioRepository
    {
        public bool deleteOpcaoItemQuestionario(long idOpcaoItemQuestionario)
        {
            return Delete("OPCAOITEMQUESTIONARIO", "IDOPCAOITEMQUESTIONARIO", idOpcaoItemQuestionario);
        }

        /// <summary>
        /// Null when no id can be given (the id range is used up); nothing is inserted then.
        /// </summary>
        public decimal? insertOpcaoItemQuestionario(long idItemQuestionario, string valor, bool acaoCorretiva, decimal? peso)
        {
            long id = DralaTra.getInstance().getNextID("OPCAOITEMQUESTIONARIO");
            if (id == 0)
                return null;

            Execute("INSERT INTO OPCAOITEMQUESTIONARIO (IDOPCAOITEMQUESTIONARIO, IDITEMQUESTIONARIO, VALOR, ACAOCORRETIVA, PESO) VALUES (?, ?, ?, ?, ?)",
                    new object[] { id, idItemQuestionario, valor, acaoCorretiva, peso }, true);
            return id;
        }

        public void updateOpcaoItemQuestionario(string valor, bool acaoCorretiva, long idOpcaoItemQuestionario, decimal? peso)
        {
            Execute("UPDATE OPCAOITEMQUESTIONARIO SET VALOR = ?, ACAOCORRETIVA = ?, PESO = ? WHERE IDOPCAOITEMQUESTIONARIO = ?",
                    new object[] { valor, acaoCorretiva, peso, idOpcaoItemQuestionario }, true);
        }

        /// <summary>
        /// Null when no option has this id.
        /// </summary>
        public OpcaoItemQuestionario findOpcaoItemQuestionario(long idOpcaoItemQuestionario)
        {
            return Select<OpcaoItemQuestionario>("SELECT IDOPCAOITEMQUESTIONARIO, VALOR, ACAOCORRETIVA, IDITEMQUESTIONARIO, PESO FROM OPCAOITEMQUESTIONARIO WHERE IDOPCAOITEMQUESTIONARIO = ?",
                                                 new object[] { idOpcaoItemQuestionario })?.FirstOrDefault();
        }
    }
}
