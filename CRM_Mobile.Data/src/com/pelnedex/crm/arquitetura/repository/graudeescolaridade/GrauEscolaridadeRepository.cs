/*
 * Reads education-level rows from the GRAUDEESCOLARIDADE table through the base Repository's
 * generic Select, mapping each row to GrauEscolaridade. One shared instance serves both queries: a
 * list of active levels sorted by description, and a lookup of a single level by its id.
 */
using com.pelnedex.crm.domain.graudeescolaridade;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.graudeescolaridade
{
    public class GrauEscolaridadeRepository : Repository 
    {
        /// <summary>
        /// Created on first access; every later call returns that same instance.
        /// </summary>
        public static GrauEscolaridadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new GrauEscolaridadeRepository();
                return _Instance;
            }
        }

        private static GrauEscolaridadeRepository _Instance;


        public List<GrauEscolaridade> Select()
        {
            // Only rows with ATIVO = 1 are listed; the ordering clause goes in as a separate
            // argument instead of being part of the query text.
            return Select<GrauEscolaridade>(
                "SELECT IDGRAUDEESCOLARIDADE, DESCRICAO FROM GRAUDEESCOLARIDADE WHERE ATIVO = 1",
                new object[] { }, "ORDER BY DESCRICAO ASC");
        }

        public GrauEscolaridade GetPorId(long idGrauEscolaridade)
        {
            // Unlike Select, this lookup does not filter on ATIVO, so inactive levels are found
            // too; returns null when no row has the id.
            return Select<GrauEscolaridade>(@"SELECT 
                                        IDGRAUDEESCOLARIDADE AS IDGRAUDEESCOLARIDADE, 
                                        DESCRICAO AS DESCRICAO 
                                        FROM GRAUDEESCOLARIDADE
                                        WHERE IDGRAUDEESCOLARIDADE = ?", 
                                        new object[] { idGrauEscolaridade },String.Empty).FirstOrDefault();
        }
    }
}
