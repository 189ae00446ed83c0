/*
 * Reads and deletes DespesaLeiDoBem rows. One query joins partner, service and attendance data for
 * display, and another lists the rows tied to a service attendance whose trip belongs to one of
 * the given branches.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using System.Collections.Generic;
    using System.Linq;

    public class DespesaLeiDoBemDAO : AbstractDAO<DespesaLeiDoBem>
    {
        #region ............. Construtor de Classes ...................

        public DespesaLeiDoBemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
           base(TransactionDB, Controller)
        {
        }

        #endregion

        public DespesaLeiDoBem Get(long IDDespesaLeiDoBem)
        {
            return GetGeneric(IDDespesaLeiDoBem);
        }

        public List<DespesaLeiDoBem> GetListLeiDoBemPorDespesaViagem(long IDDespesaViagem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // Adds PARCEIRO as the partner name and SERVICO as the attendance DATAINICIO, then
                // " - ", then the service description. The inner joins drop any row whose partner,
                // service attendance, service or attendance has no match.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("D") +
                            @", P.NOME AS PARCEIRO, A.DATAINICIO || ' - ' || S.DESCRICAO AS SERVICO
                                FROM DESPESALEIDOBEM D
                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = D.IDPARCEIRO
                               INNER JOIN SERVICOATENDIMENTO SA ON SA.IDSERVICOATENDIMENTO = D.IDSERVICOATENDIMENTO
                               INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                               INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO
                               WHERE IDDESPESAVIAGEM = @IDDESPESAVIAGEM";

                oSQL.ParamByName["IDDESPESAVIAGEM"] = IDDespesaViagem;

                return oSQL.Open<DespesaLeiDoBem>();
            }
        }
        public void Excluir(long IDDespesaLeiDoBem)
        {
            Remove(IDDespesaLeiDoBem);
        }

        /// <summary>
        /// listIDFilial must hold at least one id, since its values are joined straight into the IN
        /// list and an empty list leaves "IN()". The trip's IDDESPESA is returned along with each
        /// row.
        /// </summary>
        public List<DespesaLeiDoBem> GetListServicoAtendimento(long IDServicoAtendimento, List<long> listIDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("D") + @", DV.IDDESPESA
                                FROM DESPESALEIDOBEM D
                                INNER JOIN DESPESAVIAGEM DV ON DV.IDDESPESAVIAGEM = D.IDDESPESAVIAGEM
                                INNER JOIN VIAGEM V ON V.IDVIAGEM = DV.IDVIAGEM
                                WHERE D.IDSERVICOATENDIMENTO = @IDSERVICOATENDIMENTO AND V.IDFILIAL IN("
                                + string.Join(",", listIDFilial) + ")";
                oSQL.ParamByName["IDSERVICOATENDIMENTO"] = IDServicoAtendimento;

                return oSQL.Open<DespesaLeiDoBem>();
            }
        }
    }
}
