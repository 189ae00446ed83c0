/*
 * Caches crop records (CULTURA) read from the local database in a static dictionary, keyed by the
 * user's last synchronization time. findCultura and findCulturas share one entry, which
 * populaHashCulturas fills on first use for the current key. GetListAtivas keeps a separate entry
 * and refills it on every call. When the synchronization time changes, the key changes, so the
 * next read queries the database again. Older entries stay in the dictionary.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.contracts.cultura;
using com.pelnedex.crm.domain.cultura;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.usuario;

namespace com.pelnedex.crm.arquitetura.repository.cultura
{
    /// <summary>
    /// Lazy singleton repository for crops. Its cache lives in static fields, so every instance
    /// sees the same data.
    /// </summary>
    public class CulturaRepository : Repository<Cultura>, ICulturaRepository
    {
        /// <summary>
        /// Set on the first read of Instance. No lock guards the null check.
        /// </summary>
        static CulturaRepository _Instance;
        /// <summary>
        /// Maps a key built by chave to the crops read for it. It is never cleared here, so each
        /// distinct key adds one entry.
        /// </summary>
        static private Dictionary<string, HashSet<Cultura>> hashCulturas = new Dictionary<string, HashSet<Cultura>>();
        /// <summary>
        /// Cache key that follows the user's last synchronization time.
        /// </summary>
        private string chave
        {
            get
            {
                // If no synchronization time is stored, DateTime.Now is used instead. The key then
                // changes every second, and each new second triggers a fresh query.
                return "HASHCULTURA_" + UsuarioRepository.Instance.findDataUltimaSincronizacao().GetValueOrDefault(System.DateTime.Now).ToString("dd/MM/yyyy-HH:mm:ss");
            }
        }

        /// <summary>
        /// Propriedade que retorna uma instancia unica da classe
        /// </summary>
        public static CulturaRepository Instance
        {
            // The first access creates the instance. Later accesses return that same object.
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CulturaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Metodo que busca a cultura conforme parametro
        /// </summary>
        /// <param name="idCultura">Id da Cultura</param>
        /// <returns>Retorna a cultura encontrada</returns>
        public Cultura findCultura(long? idCultura)
        {
            // Returned unchanged when idCultura is null, so the caller gets an empty Cultura
            // rather than null.
            Cultura retorno = new Cultura();
            // chave is read once so the existence check and the lookup use the same key. This
            // holds even if the time changes between them.
            string chaveAtual = chave;
            if (!hashCulturas.ContainsKey(chaveAtual))
            {
                populaHashCulturas(chaveAtual);
            }

            if (idCultura != null)
            {
                // FirstOrDefault yields null when no cached crop has this id.
                retorno = hashCulturas[chaveAtual].Where(c => c.idCultura == idCultura).FirstOrDefault();
            }

            return retorno;
        }

        /// <summary>
        /// Returns a new list built from the cached set. Changing that list leaves the cache
        /// untouched.
        /// </summary>
        public List<Cultura> findCulturas()
        {
            string chaveAtual = chave;
            if (!hashCulturas.ContainsKey(chaveAtual))
            {
                populaHashCulturas(chaveAtual);
            }
            // The key is known to exist here, because it either was present or was just populated.
            return hashCulturas[chaveAtual].ToList<Cultura>();
        }

        /// <summary>
        /// Uses Add, which throws if the key already exists. Both callers check ContainsKey first.
        /// </summary>
        private void populaHashCulturas(string chaveAtual)
        {
            // COALESCE treats a null ATIVO as active. The LEFT JOINs keep crops that have no unit
            // of measure, leaving their SIGLA columns null.
            hashCulturas.Add(chaveAtual, new HashSet<Cultura>(CulturaRepository.Instance.Select<Cultura>(@"SELECT C.IDCULTURA, 
	                                                         C.DESCRICAO,
	                                                         C.IDUNIDADEMEDIDAESPACAMENTO, 
	                                                         C.IDUNIDADEMEDIDAPRODUTIVIDADE, 
	                                                         C.IDUNIDADEMEDIDASEMEADURA, 
	                                                         C.IDUNIDADEMEDIDASEMEADURAAREA,
	                                                         UME.SIGLA AS SIGLAESPACAMENTO,
	                                                         UMP.SIGLA AS SIGLAPRODUTIVIDADE,
	                                                         UMS.SIGLA AS SIGLASEMEADURA,
	                                                         UMSA.SIGLA AS SIGLASEMEADURAAREA,
                                                             C.PERENE AS CULTURAPERENE
                                                        FROM CULTURA C
                                                        LEFT JOIN UNIDADEDEMEDIDA UME ON UME.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAESPACAMENTO
                                                        LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAPRODUTIVIDADE
                                                        LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURA
                                                        LEFT JOIN UNIDADEDEMEDIDA UMSA ON UMSA.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURAAREA
                                                       WHERE COALESCE(ATIVO, 1) = 1 ", new Object[] { }, "ORDER BY C.DESCRICAO ASC")));
        }

        /// <summary>
        /// Método que busca uma lista de Cultura
        /// </summary>
        public List<Cultura> GetListAtivas()
        {
            // Keeps its own cache entry, beside the one findCultura and findCulturas read, as it
            // holds only cultures linked to an active SAFRA, without the SIGLA and PERENE columns.
            // DISTINCT drops the repeats the join produces when a culture has several safras.
            string chaveAtual = chave + "_ATIVAS";
            // Assigning through the indexer replaces any earlier entry for this key without
            // throwing. The list is therefore re-read from the database on every call.
            hashCulturas[chaveAtual] = new HashSet<Cultura>(Instance.Select<Cultura>(@"SELECT DISTINCT 
                                                            C.IDCULTURA,
                                                            C.DESCRICAO, 
                                                            C.CODIGO, 
                                                            C.IDGRUPOEMPRESARIAL, 
                                                            C.ATIVO, 
                                                            C.CHAVEERP, 
                                                            C.IDUNIDADEMEDIDAESPACAMENTO, 
                                                            C.IDUNIDADEMEDIDAPRODUTIVIDADE, 
                                                            C.IDUNIDADEMEDIDASEMEADURA, 
                                                            C.IDUNIDADEMEDIDASEMEADURAAREA, 
                                                            C.INDICETECNOLOGICOMAQUINA, 
                                                            C.VALORMEDIOMAQUINA, 
                                                            C.CHAVEIBGE
                                                            FROM CULTURA C
                                                            INNER JOIN SAFRA S
                                                            ON C.IDCULTURA = S.IDCULTURA
                                                            WHERE COALESCE(c.ATIVO, 1) = 1  AND S.ATIVO = 1 AND S.IDSAFRA IS NOT NULL
                                                            ORDER BY C.CODIGO"));

            // Builds a fresh list from the set that was just stored.
            return hashCulturas[chaveAtual].ToList();
        }
    }
}
