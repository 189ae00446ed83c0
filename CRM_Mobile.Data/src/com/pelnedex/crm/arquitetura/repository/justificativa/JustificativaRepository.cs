/*
 * Reads, inserts, updates and deletes justification rows in an SQL store through the inherited
 * Select and Execute helpers, and is reached through one shared instance. Both lookups join each
 * justification to its ATENDIMENTO row and its justification type, so the returned objects also
 * carry the type description, partner and start date. The date and partner lookup only returns
 * rows for the branch and user that MobileContext reports. Salvar treats an id of -1 as a new
 * record, takes a fresh id from DralaTra and inserts it; any other id is updated in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.justificativa;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.justificativa
{
    public class JustificativaRepository : Repository
    {
        private static JustificativaRepository _Instance;

        /// <summary>
        /// Creates the instance on first read and returns the same object afterwards.
        /// </summary>
        public static JustificativaRepository Instance
        {
            get
            {
                if (JustificativaRepository._Instance == null)
                {
                    JustificativaRepository._Instance = new JustificativaRepository();
                }
                return JustificativaRepository._Instance;
            }
        }

        public Justificativa findJustificativa(long idJustificativa)
        {
            // OBSERVACAO is selected twice so that both the OBSERVACAO and OBSERVACAO_RAW fields
            // are filled from one column. Because the joins are inner, a justification whose
            // ATENDIMENTO or type row is missing is not found. FirstOrDefault gives the default
            // value, null for a class, when no row matches.
            return Select<Justificativa>(@"SELECT J.IDJUSTIFICATIVA AS IDJUSTIFICATIVA, 
                                        J.OBSERVACAO AS OBSERVACAO, 
                                        J.OBSERVACAO AS OBSERVACAO_RAW,
                                        TA.IDTIPODEJUSTIFICATIVA AS IDTIPODEJUSTIFICATIVA, 
                                        TA.DESCRICAO AS TIPODEJUSTIFICATIVA, 
                                        A.IDATENDIMENTO AS IDATENDIMENTO,
                                        A.IDPARCEIRO AS IDPARCEIRO,
                                        A.DATAINICIO AS DATAINICIO,
                                        J.PAINELATENDIMENTOS AS PAINELATENDIMENTOS 
                                   FROM JUSTIFICATIVA J
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN TIPODEJUSTIFICATIVA TA USING(IDTIPODEJUSTIFICATIVA)
                                  WHERE J.IDJUSTIFICATIVA = ?",
                                     (object)idJustificativa).FirstOrDefault();
        }

        public List<Justificativa> findJustificativaPorDataEParceiro(DateTime? data, long idParceiro = -1)
        {
            // Each optional filter binds its value twice, once for the comparison and once for the
            // "filter off" test, so the array order must follow the placeholders. For example, a
            // null data matches every date, and the default idParceiro of -1 matches every
            // partner. DATAINICIO is compared by equality, so a value with a time part only
            // matches that exact instant.
            return Select<Justificativa>(@"SELECT J.IDJUSTIFICATIVA AS IDJUSTIFICATIVA, 
                                        J.OBSERVACAO AS OBSERVACAO, 
                                        J.OBSERVACAO AS OBSERVACAO_RAW,
                                        TA.IDTIPODEJUSTIFICATIVA AS IDTIPODEJUSTIFICATIVA, 
                                        TA.DESCRICAO AS TIPODEJUSTIFICATIVA, 
                                        A.IDATENDIMENTO AS IDATENDIMENTO,
                                        A.IDPARCEIRO AS IDPARCEIRO,
                                        A.DATAINICIO AS DATAINICIO,
                                        J.PAINELATENDIMENTOS AS PAINELATENDIMENTOS 
                                   FROM JUSTIFICATIVA J
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN TIPODEJUSTIFICATIVA TA USING(IDTIPODEJUSTIFICATIVA)
                                  WHERE (A.DATAINICIO = ? OR ? IS NULL)
                                    AND (A.IDPARCEIRO = ? OR ? = -1)
                                    AND A.IDFILIAL = ?
                                    AND A.IDUSUARIO = ?",
                                    new object[] { data, data, idParceiro, idParceiro, MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario() });
        }

        public bool Salvar(Justificativa justificativa)
        {
            DCTipoOperacao operacao = DCTipoOperacao.INCLUIR;
            // An id of -1 marks a justification that has not been stored yet.
            if (justificativa.idJustificativa == -1)
            {
                operacao = DCTipoOperacao.INCLUIR;
                // The new id is written onto the caller's object before the insert runs, so it
                // stays set even if the insert affects no row.
                justificativa.idJustificativa = DralaTra.getInstance().getNextID("JUSTIFICATIVA");
            }
            else
            {
                operacao = DCTipoOperacao.ALTERAR;
            }

            switch (operacao)
            {
                case DCTipoOperacao.INCLUIR:
                    object[] paramInsert = { justificativa.idJustificativa, justificativa.idAtendimento, justificativa.idTipoDeJustificativa, justificativa.observacao };
                    // Returns true only when at least one row was inserted. PAINELATENDIMENTOS is
                    // not written here.
                    return Execute(@"INSERT 
                                       INTO JUSTIFICATIVA(IDJUSTIFICATIVA,
                                                          IDATENDIMENTO, 
                                                          IDTIPODEJUSTIFICATIVA,
                                                          OBSERVACAO) 
                                    VALUES(?,?, ?, ?)",
                                    paramInsert, true) > 0;

                case DCTipoOperacao.ALTERAR:

                    // Only the observation and the type change. The ATENDIMENTO link is left as it
                    // is, and the values follow the order of SET and then WHERE.
                    object[] paramUpdate = { justificativa.observacao, justificativa.idTipoDeJustificativa, justificativa.idJustificativa };
                    return Execute(@"UPDATE JUSTIFICATIVA
                                        SET OBSERVACAO = ?, 
                                            IDTIPODEJUSTIFICATIVA = ?
                                      WHERE IDJUSTIFICATIVA = ?",
                                    paramUpdate, true) > 0;
            }
            return true;
        }

        public bool Excluir(long ID)
        {
            // Returns false when no row has this id.
            return Execute(@"DELETE FROM JUSTIFICATIVA WHERE IDJUSTIFICATIVA = ?", new object[] { ID }, true) > 0;
        }

    }
}
