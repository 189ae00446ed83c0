/*
 * Looks up the active competitor companies linked to a product class brand and group, optionally
 * narrowed to a branch. It builds the SQL text and hands it to the base class's asynchronous
 * select, through one instance of the repository that is created on first use and then shared.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.empresaconcorrente
{
    public class EmpresaConcorrenteRepository : Repository
    {
        #region Atributes

        private static EmpresaConcorrenteRepository _Instance;
        /// <summary>
        /// The instance is created on the first read, and that same object is returned on every
        /// later read.
        /// </summary>
        public new static EmpresaConcorrenteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new EmpresaConcorrenteRepository();
                }
                return _Instance;
            }
        }

        public async Task<List<EmpresaConcorrente>> GetEmpresaConcorrentePorGrupo_MarcaAsync(long? idFilial, long? idGrupo, long? idMarca)
        {
            // Placeholder {1} receives idMarca and {2} receives idGrupo, the reverse of the
            // parameter order. A null argument becomes the literal text NULL, and in SQL a
            // comparison with NULL is never true. So a null brand or group returns no rows, and a
            // null branch keeps only companies with no branch row. Because the join is a LEFT
            // JOIN, idFilial 5 matches companies linked to branch 5 as well as companies with no
            // branch link at all.
            string cm = string.Format(@"SELECT E.IDEMPRESACONCORRENTE,
                                              E.DESCRICAO,
                                              E.ATIVO,
                                              A.IDFILIAL
                                         FROM EMPRESACONCORRENTE E
                                         LEFT JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                         INNER JOIN EMPRESACONCORRENTECLASSEPRODUTO ECP ON ECP.IDEMPRESACONCORRENTE = E.IDEMPRESACONCORRENTE
                                          WHERE 
                                            E.ATIVO = 1 AND
                                            (A.IDFILIAL = {0} OR A.IDFILIAL IS NULL) AND 
                                            ECP.IDCLASSEDEPRODUTOMARCA = {1} AND 
                                            ECP.IDCLASSEDEPRODUTOGRUPO = {2}", (object)idFilial ?? "NULL", (object)idMarca ?? "NULL", (object)idGrupo ?? "NULL");
            return await base.SelectAsync<EmpresaConcorrente>(cm);
        }

        #endregion Methods
    }
}
