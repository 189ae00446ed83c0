using System;

namespace com.pelnedex.crm.arquitetura.repository.parceiroassociado
{
    /// <summary>
    /// Partners registered as members (PARCEIROASSOCIADO) of the cooperative.
    /// </summary>
    public class ParceiroAssociadoRepository : Repository
    {
        private static ParceiroAssociadoRepository _Instance;
        public static ParceiroAssociadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ParceiroAssociadoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// True when the partner has a membership row marked as member.
        /// </summary>
        public bool IsParceiroAssociado(long idParceiro)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM PARCEIROASSOCIADO WHERE IDPARCEIRO = ? AND COALESCE(ASSOCIADO, 0) = 1", new object[] { idParceiro }) > 0;
        }
    }
}
