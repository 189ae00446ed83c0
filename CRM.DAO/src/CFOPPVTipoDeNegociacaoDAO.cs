/*
 * Loads and saves CFOPPVTipoDeNegociacao rows in the CFOPPVTIPODENEGOCIACAO table through the
 * AbstractDAO helpers. Salvar may assign a fresh ID from the controller before calling
 * SaveChanges. The queries look rows up by negotiation type alone, or by origin UF, destination UF
 * and negotiation type together. Each query disposes its query object when the using block ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CFOPPVTipoDeNegociacaoDAO : AbstractDAO<CFOPPVTipoDeNegociacao>
    {
        public CFOPPVTipoDeNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(CFOPPVTipoDeNegociacao CFOPPVTipoDeNegociacao)
        {
            bool Existe = GetGenericExists(CFOPPVTipoDeNegociacao);

            // A new ID is drawn when the ID is the -1 placeholder or when GetGenericExists does
            // not find the record. For example, a record built with ID 42 that is not found is
            // saved under the controller's next ID, not under 42.
            if (CFOPPVTipoDeNegociacao.IDCFOPPVTipoDeNegociacao == -1 || Existe == false)
            {
                CFOPPVTipoDeNegociacao.IDCFOPPVTipoDeNegociacao = Controller.GetNextID(CFOPPVTipoDeNegociacao.__TableName, "");
            }

            SaveChanges(CFOPPVTipoDeNegociacao);
        }

        /// <summary>
        /// Returns every row for the negotiation type. The SQL has no ORDER BY, so the database
        /// decides the row order.
        /// </summary>
        public List<CFOPPVTipoDeNegociacao> GetListBIDPVTipoDeNegociacao(long IDPVTipoDeNegociacao)
        {
            using (var dContext = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias given to GetStringPersistableAttributes must stay the same as the CFOP
                // alias in the FROM clause.
                dContext.SQL = $@"SELECT
	                            {GetStringPersistableAttributes("CFOP")}
                            FROM
	                            CFOPPVTIPODENEGOCIACAO CFOP
                            WHERE CFOP.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";

                dContext.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao;
                return dContext.Open<CFOPPVTipoDeNegociacao>();
            }

        }

        /// <summary>
        /// Matches on all three keys. With no ORDER BY, if several rows share the same triple, the
        /// database decides which one comes first.
        /// </summary>
        public CFOPPVTipoDeNegociacao GetByIDUFOrigemEIDUFDestino(long IDUFOrigem, long IDUFDestino, long IDPVTipoNegociacao)
        {
            using (var dContext = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                dContext.SQL = $@"SELECT
	                            {GetStringPersistableAttributes("CFOP")}
                            FROM
	                            CFOPPVTIPODENEGOCIACAO CFOP
                            WHERE CFOP.IDUFORIGEM = @IDUFORIGEM AND CFOP.IDUFDESTINO = @IDUFDESTINO  AND CFOP.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";

                dContext.ParamByName["IDUFORIGEM"] = IDUFOrigem;
                dContext.ParamByName["IDUFDESTINO"] = IDUFDestino;
                dContext.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoNegociacao;
                return dContext.OpenFirstOrDefault<CFOPPVTipoDeNegociacao>();
            }

        }

        /// <summary>
        /// Runs the same query without blocking. The await sits inside the using block, so the
        /// query object is disposed only after the read completes.
        /// </summary>
        public async Task<CFOPPVTipoDeNegociacao> GetByIDUFOrigemEIDUFDestinoAsync(long IDUFOrigem, long IDUFDestino, long IDPVTipoNegociacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT
	                            {GetStringPersistableAttributes("CFOP")}
                            FROM
	                            CFOPPVTIPODENEGOCIACAO CFOP
                            WHERE CFOP.IDUFORIGEM = @IDUFORIGEM AND CFOP.IDUFDESTINO = @IDUFDESTINO AND CFOP.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";

                oSQL.ParamByName["IDUFORIGEM"] = IDUFOrigem;
                oSQL.ParamByName["IDUFDESTINO"] = IDUFDestino;
                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoNegociacao;
                return await oSQL.OpenFirstOrDefaultAsync<CFOPPVTipoDeNegociacao>();
            }
        }        
    }
}
