using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>The crop-season payment plans an order may take.</summary>
    public class PVPlanoDePagamentoBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly PVPedido PVPedido;

        public PVPlanoDePagamentoBO(ITransactionDB TransactionDB = null, PVPedido pvPedido = null)
        {
            this.TransactionDB = TransactionDB;
            PVPedido = pvPedido;
        }

        /// <summary>
        /// The season's plans, ordered by code; with SomenteVigentes only those in force now. With
        /// AgruparPorVencimento, the plans of one code come as one (the first), carrying the ids of
        /// all of them.
        /// </summary>
        public async Task<List<PVPlanoDePagamento>> GetListPlanosSafraAsync(long IDSafra, bool SomenteVigentes, bool AgruparPorVencimento)
        {
            List<PVPlanoDePagamento> Planos;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT * FROM PVPLANODEPAGAMENTO WHERE IDSAFRA = @IDSAFRA";
                if (SomenteVigentes)
                {
                    oSQL.SQL += " AND (DATAHORAINICIOVIGENCIA IS NULL OR DATAHORAINICIOVIGENCIA <= @AGORA) AND (DATAHORAFIMVIGENCIA IS NULL OR DATAHORAFIMVIGENCIA >= @AGORA)";
                    oSQL.ParamByName["AGORA"] = Contexto.Instance.DataHoraAtual;
                }
                oSQL.SQL += " ORDER BY CODIGOPLANO";
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                Planos = await oSQL.OpenAsync<PVPlanoDePagamento>();
            }

            if (!AgruparPorVencimento)
                return Planos;

            return Planos.GroupBy(p => p.CodigoPlano).Select(g =>
            {
                var Plano = g.First();
                Plano.IDsPVPlanoDePagamentoAgrupado = g.Select(p => (object)p.IDPVPlanoDePagamento).ToList();
                return Plano;
            }).ToList();
        }
    }
}
