/*
 * Stores PVCampanhaTrocaFilial links and lists them by parent campaign. Salvar stamps the
 * registration date and user only when the base does not report the entity as existing, then calls
 * SaveChanges; Excluir removes by key. The sync and async list methods carry identical SQL written
 * out twice, so a change to one must be repeated in the other.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaFilialDAO : AbstractDAO<PVCampanhaTrocaFilial>
    {
        public PVCampanhaTrocaFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVCampanhaTrocaFilial Get(long ID)
        {
            return base.GetGeneric(ID);
        }

        public void Salvar(PVCampanhaTrocaFilial PVCampanhaTrocaFilial)
        {
            // Existing rows keep their original registration date and user.
            if (!base.GetGenericExists(PVCampanhaTrocaFilial))
            {
                PVCampanhaTrocaFilial.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaTrocaFilial.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            base.SaveChanges(PVCampanhaTrocaFilial);
        }

        public async Task<PVCampanhaTrocaFilial> GetAsync(long ID)
        {
            return await base.GetGenericAsync(ID);
        }

        public List<PVCampanhaTrocaFilial> GetListByIDPVCampanhaTroca(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The inner JOIN to PVCAMPANHATROCA returns links only when the parent campaign
                // row exists. Under that join, filtering on PCT.IDPVCAMPANHATROCA is the same as
                // filtering on the link's own foreign key. No vigência filter is applied, so
                // expired links are included, newest registration first.
                oSQL.SQL = @"SELECT 
	                            " + base.GetStringPersistableAttributes("PCTF") + @"
                            FROM PVCAMPANHATROCAFILIAL PCTF
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTF.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTF.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                return oSQL.Open<PVCampanhaTrocaFilial>();
            }
        }

        public async Task<List<PVCampanhaTrocaFilial>> GetListByIDPVCampanhaTrocaAsync(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT 
	                            " + base.GetStringPersistableAttributes("PCTF") + @"
                            FROM PVCAMPANHATROCAFILIAL PCTF
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTF.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTF.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                // Runs the same query as the synchronous version, through OpenAsync on the DAO's
                // TransactionDB.
                return await oSQL.OpenAsync<PVCampanhaTrocaFilial>(false);
            }
        }

        public void Excluir(long IDPVCampanhaTrocaFilial)
        {
            base.Remove(IDPVCampanhaTrocaFilial);
        }
    }
}
