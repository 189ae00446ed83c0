using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Values of the agricultural products of a barter campaign (PVCAMPANHATROCAPRODUTOAGRICOLAVALOR):
    /// the unit the order's barter quantities are shown in.
    /// </summary>
    public class PVCampanhaTrocaProdutoAgricolaValorBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVCampanhaTrocaProdutoAgricolaValorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The sigla of the unit of the agricultural product the order's barter campaign pays in;
        /// with no campaign (or no product unit) the order's currency symbol.
        /// </summary>
        public string GetSimbolo(PVPedido PVPedido)
        {
            if (PVPedido?.IDPVCampanhaTroca != null)
            {
                var produtoAgricola = new PVCampanhaTrocaProdutoAgricolaDAO(TransactionDB, Controller)
                    .GetListByIDPVCampanhaTroca(PVPedido.IDPVCampanhaTroca.Value)
                    .FirstOrDefault(p => p.IDUnidadeDeMedida.HasValue);
                if (produtoAgricola != null)
                {
                    var sigla = new UnidadeDeMedidaDAO(TransactionDB, Controller).Get(produtoAgricola.IDUnidadeDeMedida.Value)?.Sigla;
                    if (!string.IsNullOrEmpty(sigla))
                        return sigla;
                }
            }
            return new PVMoedaBO(TransactionDB, Controller).GetSimbolo(PVPedido);
        }

        public Task<string> GetSimboloAsync(PVPedido PVPedido)
        {
            return Task.Run(() => GetSimbolo(PVPedido));
        }
    }
}
