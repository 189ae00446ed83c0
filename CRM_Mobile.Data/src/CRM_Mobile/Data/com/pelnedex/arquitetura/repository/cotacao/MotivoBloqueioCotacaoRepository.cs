/*
 * Reads quote-block reasons from MOTIVOBLOQUEIOCOTACAO, either one by its CODIGO or the whole
 * list, through the shared Repository Select. The repository is reached through the lazily created
 * Instance property.
 */
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.cotacao
{
    public class MotivoBloqueioCotacaoRepository : Repository
    {
        private static MotivoBloqueioCotacaoRepository _Instance;
        public static MotivoBloqueioCotacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MotivoBloqueioCotacaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// FirstOrDefault returns null when no row has this code. If several rows share it, only
        /// the first one returned is used.
        /// </summary>
        public MotivoBloqueioCotacao GetMotivoBloqueioCotacaoByCodigo(int Codigo)
        {
            return Select<MotivoBloqueioCotacao>(
                                                " SELECT M.IDMOTIVOBLOQUEIOCOTACAO,"
                                                + "     M.CODIGO,"
                                                + "     M.DESCRICAO"
                                                + "     FROM MOTIVOBLOQUEIOCOTACAO M "
                                                + " WHERE M.CODIGO = ?",
                                                Codigo).FirstOrDefault();
        }

        /// <summary>
        /// Returns every reason, ordered by IDMOTIVOBLOQUEIOCOTACAO, with no filtering.
        /// </summary>
        public List<MotivoBloqueioCotacao> GetMotivosBloqueioCotacao()
        {
            return Select<MotivoBloqueioCotacao>(
                                                    @" SELECT M.IDMOTIVOBLOQUEIOCOTACAO,
                                                            M.CODIGO,
                                                            M.DESCRICAO
                                                       FROM MOTIVOBLOQUEIOCOTACAO M 
                                                      ORDER BY M.IDMOTIVOBLOQUEIOCOTACAO");
        }
    }
}
