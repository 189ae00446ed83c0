/*
 * Keeps the brand rows of a campaign discount table and follows the same save pattern as the other
 * campaign DAOs. A new row gets an ID from the Controller and the user and business group from
 * Contexto.Instance before the base SaveChangesAsync runs. For reading, a private method writes
 * the SQL and binds its parameter. Both the async and the blocking list methods call it, so they
 * always run the same query.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTabelaDescontoMarcaDAO : AbstractDAO<PVCampanhaOfertaTabelaDescontoMarca>
    {
        public PVCampanhaOfertaTabelaDescontoMarcaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// ID, creator and group are filled only when GetGenericExists reports the row as absent;
        /// an existing row keeps the values it already carries.
        /// </summary>
        public async Task SalvarAsync(PVCampanhaOfertaTabelaDescontoMarca TabelaDescontoMarca)
        {
            if (!GetGenericExists(TabelaDescontoMarca))
            {
                TabelaDescontoMarca.IDPVCampanhaOfertaTabelaDescontoMarca = Controller.GetNextID(TabelaDescontoMarca.__TableName);
                TabelaDescontoMarca.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                TabelaDescontoMarca.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            await SaveChangesAsync(TabelaDescontoMarca);
        }

        public void Exluir(long IDPVCampanhaOfertaTabelaDesconto)
        {
            Remove(IDPVCampanhaOfertaTabelaDesconto);
        }

        /// <summary>
        /// Filters only by the parent discount table's key, with no validity window, so past and
        /// future brand rows are returned too. The caller owns oSQL and disposes it.
        /// </summary>
        private void PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(ISQLQuery oSQL, long IDPVCampanhaOfertaTabelaDesconto)
        {
            oSQL.SQL = $@"SELECT 
                    {GetStringPersistableAttributes("PVCTDM")}
                FROM 
                    PVCAMPANHAOFERTATABELADESCONTOMARCA PVCTDM
                WHERE 
                    PVCTDM.IDPVCAMPANHAOFERTATABELADESCONTO = @IDPVCAMPANHAOFERTATABELADESCONTO";

            oSQL.ParamByName["IDPVCAMPANHAOFERTATABELADESCONTO"] = IDPVCampanhaOfertaTabelaDesconto;
        }

        /// <summary>
        /// The argument is compared with IDPVCAMPANHAOFERTATABELADESCONTO, so pass the discount
        /// table's key.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDescontoMarca>> GetListByIDPVCampanhaOfertaTabelaDescontoAsync(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(oSQL, IDPVCampanhaOferta);

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoMarca>();
            }
        }

        /// <summary>
        /// Busca todas as marcas de desconto de uma tabela
        /// </summary>
        public List<PVCampanhaOfertaTabelaDescontoMarca> GetListByIDPVCampanhaOfertaTabelaDesconto(long IDPVCampanhaOferta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByIDPVCampanhaOfertaTabelaDesconto(oSQL, IDPVCampanhaOferta);

                return oSQL.Open<PVCampanhaOfertaTabelaDescontoMarca>();
            }
        }
    }
}
