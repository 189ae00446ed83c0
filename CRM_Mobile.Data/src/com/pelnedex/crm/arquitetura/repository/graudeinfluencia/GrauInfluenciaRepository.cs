/*
 * Reads entries from GRAUDEINFLUENCIA: either all active entries sorted by description, or one
 * entry by its id. One shared instance is created on first access.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.graudeinfluencia;
using com.pelnedex.crm.domain.graudeinfluencia;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.graudeinfluencia
{
    public partial class GrauInfluenciaRepository : Repository<GrauInfluencia>, IGrauInfluenciaRepository
    {
        private static GrauInfluenciaRepository _Instance;
        public static GrauInfluenciaRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new GrauInfluenciaRepository();

                return _Instance;
            }
        }

        public List<GrauInfluencia> findGrausInfluencia()
        {
            const string SQL = @"SELECT IDGRAUDEINFLUENCIA AS IDGRAUDEINFLUENCIA, DESCRICAO AS DESCRICAO FROM GRAUDEINFLUENCIA WHERE ATIVO = 1";
            // Only rows with ATIVO = 1 are listed. The ORDER BY text is given to Select separately
            // from the query.
            return Select<GrauInfluencia>(SQL, new object[] { }, "ORDER BY DESCRICAO ASC");
        }

        public GrauInfluencia findGrauInfluencia(long idGrauInfluencia)
        {
            const string SQL = @"SELECT IDGRAUDEINFLUENCIA AS IDGRAUDEINFLUENCIA, DESCRICAO AS DESCRICAO FROM GRAUDEINFLUENCIA WHERE IDGRAUDEINFLUENCIA = ?";
            // There is no ATIVO filter here, so an inactive entry is still found by its id. The
            // method returns null when nothing matches.
            return Select<GrauInfluencia>(SQL, new object[] { idGrauInfluencia }, string.Empty).FirstOrDefault();
        }
    }
}
