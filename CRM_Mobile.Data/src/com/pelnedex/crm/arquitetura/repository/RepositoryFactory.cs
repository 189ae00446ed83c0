using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.arquitetura.repository
{
    /// <summary>
    /// Shared instances of the rule objects the repositories hand work to; each is created on
    /// first use.
    /// </summary>
    public class RepositoryFactory
    {
        private static RepositoryFactory _Instance;

        public static RepositoryFactory Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RepositoryFactory();
                }

                return _Instance;
            }
        }

        private RegraPedidoMultiSelecaoMultiThread _RegraPedidoMultiSelecaoMultiThread;

        public RegraPedidoMultiSelecaoMultiThread RegraPedidoMultiSelecaoMultiThread
        {
            get
            {
                if (_RegraPedidoMultiSelecaoMultiThread == null)
                {
                    _RegraPedidoMultiSelecaoMultiThread = new RegraPedidoMultiSelecaoMultiThread();
                }

                return _RegraPedidoMultiSelecaoMultiThread;
            }
        }
    }
}
