/*
 * Stores the partner-top rows linked to a campaign discount table. SalvarAsync gives a new ID,
 * creator and business group only to rows GetGenericExists does not find, then hands the entity to
 * the base SaveChangesAsync. The awaitable and blocking list methods build their query through the
 * same private helper, so a change to its filter affects both.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTabelaDescontoParceiroTopDAO : AbstractDAO<PVCampanhaOfertaTabelaDescontoParceiroTop>
    {
        public PVCampanhaOfertaTabelaDescontoParceiroTopDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Contexto.Instance must hold the current user and business group before a new row is
        /// saved, since both are copied onto it here.
        /// </summary>
        public async Task SalvarAsync(PVCampanhaOfertaTabelaDescontoParceiroTop TabelaDescontoParceiro)
        {
            if (!GetGenericExists(TabelaDescontoParceiro))
            {
                TabelaDescontoParceiro.IDPVCampanhaOfertaTabelaDescontoParceiroTop = Controller.GetNextID(TabelaDescontoParceiro.__TableName);
                TabelaDescontoParceiro.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                TabelaDescontoParceiro.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            await SaveChangesAsync(TabelaDescontoParceiro);
        }

        public void Exluir(long IDPVCampanhaOfertaTabelaDesconto)
        {
            Remove(IDPVCampanhaOfertaTabelaDesconto);
        }

        /// <summary>
        /// The PVCTDP alias goes to GetStringPersistableAttributes so the generated column list
        /// matches the FROM clause. Rows are filtered only by the parent table key, with no
        /// validity check.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(ISQLQuery oSQL, long IDPVCampanhaOfertaTabelaDesconto)
        {
            oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("PVCTDP")}
                                FROM 
                                    PVCAMPANHAOFERTATABELADESCONTOPARCEIROTOP PVCTDP
                                WHERE 
                                    PVCTDP.IDPVCAMPANHAOFERTATABELADESCONTO = @IDPVCAMPANHAOFERTATABELADESCONTO";

            oSQL.ParamByName["IDPVCAMPANHAOFERTATABELADESCONTO"] = IDPVCampanhaOfertaTabelaDesconto;
        }

        public async Task<List<PVCampanhaOfertaTabelaDescontoParceiroTop>> GetListByIDPVCampanhaOfertaTabelaDescontoAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoParceiroTop>();
            }
        }

        /// <summary>
        /// Blocking twin of the async method above; the value passed is compared with the discount
        /// table key, not a campaign key.
        /// </summary>
        public List<PVCampanhaOfertaTabelaDescontoParceiroTop> GetListByIDPVCampanhaOfertaTabelaDesconto(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(oSQL, IDPVCampanhaOferta);

                return oSQL.Open<PVCampanhaOfertaTabelaDescontoParceiroTop>();
            }
        }
    }
}
