/*
 * Reads visit kinds from TIPODEATENDIMENTO through the Select and SelectAsync helpers of the
 * Repository base, mapping each row into domain.tipoatendimento.TipoAtendimento. Callers reach it
 * through the static Instance, which is built lazily on first read and then reused. The three list
 * queries differ only in how they treat ATIVO and in whether they run synchronously. All three
 * sort by DESCRICAO and turn a missing VINCULOVIAGEM into 0. The lookup by id skips the ATIVO
 * filter and reads extra columns that the list queries leave out. No method here writes to the
 * table.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data;
using CRM_Mobile.Domain;
using System;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tipoatendimento
{
    /// <summary>
    /// Repository for visit kinds (TIPODEATENDIMENTO), including the distance-limit columns used
    /// when recording a visit.
    /// </summary>
    public class TipoAtendimentoRepository : Repository<domain.tipoatendimento.TipoAtendimento>, contracts.tipoatendimento.ITipoAtendimentoRepository
    {
        /// <summary>
        /// Holds the shared repository and stays null until Instance is read for the first time.
        /// </summary>
        private static TipoAtendimentoRepository _Instance;
        public static TipoAtendimentoRepository Instance
        {
            get
            {
                // Created on first access. Later calls return the same object.
                if (_Instance == null) { _Instance = new TipoAtendimentoRepository(); }
                return _Instance;
            }
        }

        /// <summary>
        /// Runs the same query as findTipoAtendimentoaAsync. Change both together.
        /// </summary>
        [Obsolete("Use o metodo async")]
        public List<domain.tipoatendimento.TipoAtendimento> findTipoAtendimento()
        {
            // A NULL ATIVO counts as active here, and a missing VINCULOVIAGEM reads as 0.
            return Select<domain.tipoatendimento.TipoAtendimento>(@"SELECT IDTIPODEATENDIMENTO, 
                                                                           CODIGO AS CODIGO, 
                                                                           DESCRICAO AS DESCRICAO, 
                                                                           TIPOBLOQUEIODISTANCIA AS TIPOBLOQUEIODISTANCIA,
                                                                           DISTANCIAATENDIMENTO As DISTANCIAATENDIMENTO, 
                                                                           COALESCE(VINCULOVIAGEM, 0) AS VINCULOVIAGEM
            	                                                      FROM TIPODEATENDIMENTO 
                                                                     WHERE (TIPODEATENDIMENTO.ATIVO = 1 OR TIPODEATENDIMENTO.ATIVO IS NULL)", null, "ORDER BY DESCRICAO");
        }

        /// <summary>
        /// Returns visit kinds treated as active, meaning rows whose ATIVO is 1 or NULL, sorted by
        /// DESCRICAO. Given ATIVO values 1, NULL and 0, it returns the first two. Its SQL text is a
        /// copy of the obsolete synchronous method's SQL, so an edit to either query belongs in the
        /// other too.
        /// </summary>
        public async Task<List<domain.tipoatendimento.TipoAtendimento>> findTipoAtendimentoaAsync()
        {
            // The null argument binds no parameters because this SQL has no placeholders. The
            // third argument carries the ORDER BY clause.
            return await SelectAsync<domain.tipoatendimento.TipoAtendimento>(@"SELECT IDTIPODEATENDIMENTO, 
                                                                           CODIGO AS CODIGO, 
                                                                           DESCRICAO AS DESCRICAO, 
                                                                           TIPOBLOQUEIODISTANCIA AS TIPOBLOQUEIODISTANCIA,
                                                                           DISTANCIAATENDIMENTO As DISTANCIAATENDIMENTO, 
                                                                           COALESCE(VINCULOVIAGEM, 0) AS VINCULOVIAGEM
            	                                                      FROM TIPODEATENDIMENTO 
                                                                     WHERE (TIPODEATENDIMENTO.ATIVO = 1 OR TIPODEATENDIMENTO.ATIVO IS NULL)", null, "ORDER BY DESCRICAO");
        }

        /// <summary>
        /// Stricter than findTipoAtendimentoaAsync because NULL ATIVO is excluded. Given rows with
        /// ATIVO 1, NULL and 0, that method returns two rows and this one returns one.
        /// </summary>
        public async Task<List<domain.tipoatendimento.TipoAtendimento>> findTipoAtendimentoAtivoaAsync()
        {
            // In SQL, ATIVO = 1 is not true for NULL, which is why rows with NULL ATIVO drop out
            // here. COALESCE still maps a missing VINCULOVIAGEM to 0, so callers get the same
            // column set as from the other list queries.
            return await SelectAsync<domain.tipoatendimento.TipoAtendimento>(@"SELECT IDTIPODEATENDIMENTO, 
                                                                           CODIGO AS CODIGO, 
                                                                           DESCRICAO AS DESCRICAO, 
                                                                           TIPOBLOQUEIODISTANCIA AS TIPOBLOQUEIODISTANCIA,
                                                                           DISTANCIAATENDIMENTO As DISTANCIAATENDIMENTO, 
                                                                           COALESCE(VINCULOVIAGEM, 0) AS VINCULOVIAGEM
            	                                                      FROM TIPODEATENDIMENTO 
                                                                     WHERE TIPODEATENDIMENTO.ATIVO = 1", null, "ORDER BY DESCRICAO");
        }

        /// <summary>
        /// Ignores ATIVO, so inactive kinds still resolve by id. Returns null when the id is
        /// unknown. Only this query also reads IDGRUPOEMPRESARIAL, ATIVO and
        /// BLOQUEIOCADASTRODISTANCIA.
        /// </summary>
        public domain.tipoatendimento.TipoAtendimento GetPorID(long ID)
        {
            // The id fills the single placeholder. FirstOrDefault returns null when no row
            // matches. If several rows share the id, the query has no ORDER BY, so which row comes
            // back is not fixed.
            return Select<domain.tipoatendimento.TipoAtendimento>(@"SELECT IDGRUPOEMPRESARIAL, 
                                                    IDTIPODEATENDIMENTO, 
                                                    CODIGO, 
                                                    DESCRICAO, 
                                                    ATIVO, 
                                                    DISTANCIAATENDIMENTO, 
                                                    BLOQUEIOCADASTRODISTANCIA, 
                                                    COALESCE(VINCULOVIAGEM, 0) AS VINCULOVIAGEM,
                                                    TIPOBLOQUEIODISTANCIA
                                               FROM TIPODEATENDIMENTO 
                                              WHERE IDTIPODEATENDIMENTO = ?", ID).FirstOrDefault();

        }
    }
}
