using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>The prices informed for a crop season.</summary>
    public class PVPrecoBO
    {
        private readonly ITransactionDB TransactionDB;

        public PVPrecoBO(ITransactionDB TransactionDB = null)
        {
            this.TransactionDB = TransactionDB;
        }

        /// <summary>
        /// The season's prices for the deal type and currency at the delivery place (or with no
        /// place), each with its product; with SomenteGrao only grain prices.
        /// </summary>
        public async Task<List<PVPreco>> GetListPlanoSafraValoresInformadosAsync(long IDPVTipoDeNegociacao, long IDPVMoeda, long IDSafra, long IDLocal,
            PVConfiguradorTipoNegociacao PVConfiguradorTipoNegociacao, bool SomenteGrao, string AgruparPorVencimento)
        {
            List<PVPreco> Precos;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT * FROM PVPRECO
                              WHERE IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO
                                AND IDPVMOEDA = @IDPVMOEDA
                                AND IDSAFRA = @IDSAFRA
                                AND (IDLOCAL = @IDLOCAL OR IDLOCAL IS NULL)";
                if (SomenteGrao)
                    oSQL.SQL += " AND GRAO = 1";
                oSQL.SQL += " ORDER BY NUMERODIAVENCIMENTO";
                oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao;
                oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDLOCAL"] = IDLocal;
                Precos = await oSQL.OpenAsync<PVPreco>();
            }

            var ProdutoDAO = new ProdutoDAO(TransactionDB);
            foreach (var Preco in Precos)
                if (Preco.IDPVProduto.HasValue)
                    Preco.ProdutoEntidade = await ProdutoDAO.GetGenericAsync(Preco.IDPVProduto.Value);
            return Precos;
        }
    }
}
