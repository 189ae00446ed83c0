/*
 * Reads and writes PAINELATENDIMENTOSFLUXO rows through AbstractDAO. It adds a save that numbers
 * new rows and a lookup that finds the flow row a PAINELATENDIMENTOS row points to. Every query
 * and ID request goes through the TransactionDB given to the constructor, so reads and writes on
 * one instance share that transaction.
 */
using System;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PainelAtendimentosFluxoDAO : AbstractDAO<PainelAtendimentosFluxo>
    {
        public PainelAtendimentosFluxoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(PainelAtendimentosFluxo PainelAtendimentosFluxo)
        {
            // An ID of -1 marks an unsaved row. Such a row gets the next PAINELATENDIMENTOSFLUXO
            // number, drawn inside the same transaction, and its DataHoraCadastro is stamped from
            // Contexto.Instance.DataHoraAtual. Rows with any other ID keep both values.
            if (PainelAtendimentosFluxo.IDPainelAtendimentosFluxo == -1)
            {
                PainelAtendimentosFluxo.IDPainelAtendimentosFluxo = Controller.InstanceNew.GetNextID("PAINELATENDIMENTOSFLUXO", "", 
                                                                                                         TransactionDB: TransactionDB);
                PainelAtendimentosFluxo.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(PainelAtendimentosFluxo);
        }

        public PainelAtendimentosFluxo Get(Int64 IDPainelAtendimentosFluxo)
        {
            return base.GetGeneric(IDPainelAtendimentosFluxo);
        }

        public async Task<PainelAtendimentosFluxo> GetAsync(long IDPainelAtendimentosFluxo)
        {
            return await GetGenericAsync(IDPainelAtendimentosFluxo);
        }

        public PainelAtendimentosFluxo GetPorPainelAtendimentos(Int64 IDPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The flow is reached through PAINELATENDIMENTOS.IDPAINELATENDIMENTOSFLUXO. The ID
                // is formatted into the text, so for ID 42 the query ends in "WHERE
                // PA.IDPAINELATENDIMENTOS = 42", because a long formats as plain digits.
                oSQL.SQL = String.Format(@"SELECT {0} 
                                                                FROM PAINELATENDIMENTOSFLUXO 
                                                               INNER JOIN PAINELATENDIMENTOS PA ON PAINELATENDIMENTOSFLUXO.IDPAINELATENDIMENTOSFLUXO = PA.IDPAINELATENDIMENTOSFLUXO
                                                                WHERE PA.IDPAINELATENDIMENTOS = {1}", 
                         GetStringPersistableAttributes(),
                         IDPainelAtendimentos );

                return oSQL.OpenFirstOrDefault<PainelAtendimentosFluxo>();
            }
        }
    }
}
