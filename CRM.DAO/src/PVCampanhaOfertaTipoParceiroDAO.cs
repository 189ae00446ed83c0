/*
 * Reads and writes PVCampanhaOfertaTipoParceiro rows through the generic AbstractDAO base, and
 * adds a list query filtered by IDPVCampanhaOferta. The sync and async list methods each open
 * their own ISQLQuery on the DAO's TransactionDB and fill it through one shared private builder,
 * so both run the same SQL and parameter. Salvar stamps the registration date and user from
 * Contexto.Instance only when the base does not report the entity as existing, and then hands the
 * entity to SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTipoParceiroDAO : AbstractDAO<PVCampanhaOfertaTipoParceiro>
    {
        public PVCampanhaOfertaTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<PVCampanhaOfertaTipoParceiro> GetAsync(long ID)
        {
            return await base.GetGenericAsync(ID);
        }

        private void PreparaSQLGetListByIDPVCampanhaOferta(ISQLQuery oSQL, long IDPVCampanhaOferta)
        {
            // Selects the persistable columns under alias PCOTP. The alias passed to
            // GetStringPersistableAttributes must match the FROM alias, or the column list will
            // not resolve against the table. Rows come newest registration first.
            oSQL.SQL = @"SELECT 
                         " + base.GetStringPersistableAttributes("PCOTP") + @"
                        FROM PVCAMPANHAOFERTATIPOPARCEIRO PCOTP
                        WHERE PCOTP.IDPVCAMPANHAOFERTA = @IDPVCAMPANHAOFERTA
                        ORDER BY PCOTP.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVCAMPANHAOFERTA"] = IDPVCampanhaOferta;
        }

        public async Task<List<PVCampanhaOfertaTipoParceiro>> GetListByIDPVCampanhaOfertaAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return await oSQL.OpenAsync<PVCampanhaOfertaTipoParceiro>(false);
            }
        }

        public List<PVCampanhaOfertaTipoParceiro> GetListByIDPVCampanhaOferta(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListByIDPVCampanhaOferta(oSQL, IDPVCampanhaOferta);
                return oSQL.Open<PVCampanhaOfertaTipoParceiro>();
            }
        }

        public void Salvar(PVCampanhaOfertaTipoParceiro PVCampanhaOfertaTipoParceiro)
        {
            if (!base.GetGenericExists(PVCampanhaOfertaTipoParceiro))
            {
                // Audit fields are set only on the first save, so saving an existing row keeps its
                // original registration date and user.
                PVCampanhaOfertaTipoParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaOfertaTipoParceiro.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            base.SaveChanges(PVCampanhaOfertaTipoParceiro);
        }

        public void Excluir(long IDPVCampanhaOfertaFilial)
        {
            base.Remove(IDPVCampanhaOfertaFilial);
        }
    }
}
