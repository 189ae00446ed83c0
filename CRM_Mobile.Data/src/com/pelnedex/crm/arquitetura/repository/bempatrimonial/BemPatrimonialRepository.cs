/*
 * Reads and writes BEMPATRIMONIAL rows through the inherited Repository helpers, using one shared
 * instance created on first use. Both queries join each asset to its SITUACAOBEM and
 * TIPOBEMPATRIMONIAL rows, and also to its CIDADE and UNIDADEFEDERATIVA when those exist. One
 * query selects every asset of an IDPARCEIRO, the other a single asset by id. Salvar inserts when
 * the entity's id is 0, taking a fresh id from DralaTra, and updates otherwise. Excluir removes a
 * row by id, and Select and GetPorID throw NotImplementedException.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.bempatrimonial;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.bempatrimonial
{
    public class BemPatrimonialRepository : Repository, IBemPatrimonialRepository
    {
        /// <summary>
        /// Filled the first time Instance is read and returned unchanged afterwards.
        /// </summary>
        private static BemPatrimonialRepository _Instance;
        public static BemPatrimonialRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new BemPatrimonialRepository();

                return _Instance;
            }
        }

        /// <summary>
        /// Returns every asset whose IDPARCEIRO equals idParceiro, with the single ? placeholder
        /// bound from the one-element parms array.
        /// </summary>
        public List<BemPatrimonial> findBensPatrimoniais(long idParceiro)
        {
            object[] parms = new object[1] { idParceiro };

            // The INNER JOINs leave out assets that have no matching situation or type row. The
            // LEFT JOINs keep assets that have no city, and their city and UF columns come back
            // null. An empty string is passed for the trailing clause, so no ORDER BY is added and
            // the database decides the row order.
            return Select<BemPatrimonial>(@"SELECT 
                                 BP.IDBEMPATRIMONIAL,
                                 BP.DESCRICAO,
                                 BP.CHASSI,
                                 BP.OBSERVACAO,
                                 BP.VALOR,
                                 BP.ANO,
                                 TBP.IDTIPOBEMPATRIMONIAL,
                                 TBP.DESCRICAO TIPO,
                                 SB.IDSITUACAOBEM,
                                 SB.DESCRICAO SITUACAO,
                                 C.IDCIDADE,
                                 C.DESCRICAO AS CIDADE_DESCRICAO,
                                 UF.IDUNIDADEFEDERATIVA,
                                 UF.SIGLA AS UNIDADEFEDERATIVA_SIGLA,
                                 BP.HORASUSO
                             FROM 
	                             BEMPATRIMONIAL BP
                                 INNER JOIN SITUACAOBEM SB ON(SB.IDSITUACAOBEM = BP.IDSITUACAOBEM) 
                                 INNER JOIN TIPOBEMPATRIMONIAL TBP ON(TBP.IDTIPOBEMPATRIMONIAL = BP.IDTIPOBEMPATRIMONIAL)  
                                 LEFT JOIN CIDADE C ON (C.IDCIDADE = BP.IDCIDADE)
                                 LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)  
                             WHERE 
	                             BP.IDPARCEIRO = ?", parms, string.Empty);
        }

        /// <summary>
        /// Looks up one asset by IDBEMPATRIMONIAL, using the same joins as findBensPatrimoniais,
        /// with each column aliased explicitly.
        /// </summary>
        public BemPatrimonial findBemPatrimonial(long idBemPatrimonial)
        {
            object[] parms = new object[1] { idBemPatrimonial };

            // FirstOrDefault turns an empty result into the default value for BemPatrimonial, so
            // callers must handle an asset that is not found.
            return Select<BemPatrimonial>(@"SELECT 
                                                BP.IDBEMPATRIMONIAL IDBEMPATRIMONIAL,
                                                BP.DESCRICAO DESCRICAO,
                                                BP.CHASSI CHASSI,
                                                BP.OBSERVACAO OBSERVACAO,
                                                BP.VALOR VALOR,
                                                BP.ANO ANO,
                                                TBP.IDTIPOBEMPATRIMONIAL IDTIPOBEMPATRIMONIAL,
                                                TBP.DESCRICAO TIPO,
                                                SB.IDSITUACAOBEM IDSITUACAOBEM,
                                                SB.DESCRICAO SITUACAO,
                                                C.IDCIDADE IDCIDADE,
                                                C.DESCRICAO CIDADE_DESCRICAO,
                                                UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA,
                                                UF.SIGLA UNIDADEFEDERATIVA_SIGLA,
                                                BP.HORASUSO
                                           FROM 
                                                BEMPATRIMONIAL BP
                                                INNER JOIN SITUACAOBEM SB ON(SB.IDSITUACAOBEM = BP.IDSITUACAOBEM) 
                                                INNER JOIN TIPOBEMPATRIMONIAL TBP ON(TBP.IDTIPOBEMPATRIMONIAL = BP.IDTIPOBEMPATRIMONIAL)  
                                                LEFT JOIN CIDADE C ON (C.IDCIDADE = BP.IDCIDADE)
                                                LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)  
                                           WHERE 
                                                BP.IDBEMPATRIMONIAL = ?", parms, string.Empty).FirstOrDefault();
        }

        /// <summary>
        /// Returns true only when Insert or Execute returns a value above zero. Whether the
        /// entity's id is 0 decides which of the two runs.
        /// </summary>
        public bool Salvar(BemPatrimonial entity)
        {
            object[] parms = null;

            // Update is the starting choice, and only an id of 0 switches it to insert below.
            DCTipoOperacao operacao = DCTipoOperacao.Alterar;

            // The new id comes from DralaTra and is written back to the entity before the insert
            // runs, so the caller can read it afterwards. After a failed insert the entity no
            // longer holds 0, and a second call takes the update path.
            if (entity.idBemPatrimonial == 0)
            {
                entity.idBemPatrimonial = DralaTra.getInstance().getNextID("BEMPATRIMONIAL");
                operacao = DCTipoOperacao.Incluir;
            }

            switch (operacao)
            {
                case DCTipoOperacao.Incluir:
                    // These values follow the order of the INSERT column list, with the id first.
                    // If either list changes without the other, values land in the wrong columns.
                    parms = new object[11] { 
                                    entity.idBemPatrimonial, 
                                    entity.descricao,
                                    entity.valor,
                                    entity.ano,
                                    entity.chassi,
                                    entity.observacao,
                                    entity.idCidade,
                                    entity.idParceiro,
                                    entity.idSituacaoBem,
                                    entity.idTipoBemPatrimonial,
                                    entity.horasUso
                                };

                    // There are eleven placeholders, one per entry in parms, bound in order.
                    return Insert(@"INSERT 
                                       INTO BEMPATRIMONIAL(IDBEMPATRIMONIAL, 
  	                                                       DESCRICAO, 
		                                                   VALOR, 
		                                                   ANO, 
		                                                   CHASSI, 
		                                                   OBSERVACAO, 
		                                                   IDCIDADE, 
		                                                   IDPARCEIRO, 
		                                                   IDSITUACAOBEM, 
		                                                   IDTIPOBEMPATRIMONIAL,
                                                           HORASUSO)
	                                 VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parms, true, true) > 0;

                case DCTipoOperacao.Alterar:
                    // This order differs from the insert because it follows the SET clause.
                    // HORASUSO comes before IDTIPOBEMPATRIMONIAL, and the id moves last to fill
                    // the WHERE placeholder.
                    parms = new object[11] { 
                                    entity.descricao,
                                    entity.valor,
                                    entity.ano,
                                    entity.chassi,
                                    entity.observacao,
                                    entity.idCidade,
                                    entity.idParceiro,
                                    entity.idSituacaoBem,
                                    entity.horasUso,
                                    entity.idTipoBemPatrimonial,
                                    entity.idBemPatrimonial
                                };

                    // The row to change is chosen only by IDBEMPATRIMONIAL, and IDPARCEIRO is
                    // overwritten like the other columns. The save succeeds when Execute returns a
                    // value above zero.
                    return Execute(@"UPDATE BEMPATRIMONIAL
                                        SET DESCRICAO = ?, 
                                            VALOR = ?, 
                                            ANO = ?, 
                                            CHASSI = ?, 
                                            OBSERVACAO = ?,
                                            IDCIDADE = ?,
                                            IDPARCEIRO = ?,
                                            IDSITUACAOBEM = ?,
                                            HORASUSO = ?,
                                            IDTIPOBEMPATRIMONIAL = ?
                                      WHERE IDBEMPATRIMONIAL = ?", parms, true) > 0;
            }

            return false;
        }

        /// <summary>
        /// Removes the BEMPATRIMONIAL row whose IDBEMPATRIMONIAL equals ID. Whatever Delete returns
        /// is ignored, so the method reports true whenever Delete finishes without throwing.
        /// </summary>
        public bool Excluir(long ID)
        {
            Delete("BEMPATRIMONIAL", "IDBEMPATRIMONIAL", ID, true);
            return true;
        }

        public List<BemPatrimonial> Select()
        {
            throw new NotImplementedException();
        }

        public BemPatrimonial GetPorID(long ID)
        {
            throw new NotImplementedException();
        }
    }
}
