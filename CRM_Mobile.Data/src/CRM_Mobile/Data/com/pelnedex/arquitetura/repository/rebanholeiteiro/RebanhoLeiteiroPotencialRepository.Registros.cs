using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanholeiteiro
{
    public partial class RebanhoLeiteiroPotencialRepository
    {
        private const string SELECT_REBANHOLEITEIROPOTENCIAL = @"SELECT RLP.IDREBANHOLEITEIROPOTENCIAL,
                                                                        RLP.IDREBANHOLEITEIRO,
                                                                        RLP.IDNIVELTECNOLOGICO,
                                                                        RLP.POTENCIAL,
                                                                        RLP.POTENCIALTOTAL,
                                                                        RLP.UTILIZAINSEMINACAOARTIFICIAL
                                                                   FROM REBANHOLEITEIROPOTENCIAL RLP";

        public List<RebanhoLeiteiroPotencial> Select()
        {
            return this.Select<RebanhoLeiteiroPotencial>(SELECT_REBANHOLEITEIROPOTENCIAL, new object[] { });
        }

        /// <summary>
        /// Null when no row has this id.
        /// </summary>
        public RebanhoLeiteiroPotencial GetPorID(long ID)
        {
            return this.Select<RebanhoLeiteiroPotencial>(SELECT_REBANHOLEITEIROPOTENCIAL + " WHERE RLP.IDREBANHOLEITEIROPOTENCIAL = ?", new object[] { ID })?.FirstOrDefault();
        }

        public bool Excluir(long ID)
        {
            return Delete("REBANHOLEITEIROPOTENCIAL", "IDREBANHOLEITEIROPOTENCIAL", ID);
        }
    }
}
