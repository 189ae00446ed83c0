/*
 * Reads and writes REFERENCIA rows for a partner. Salvar inserts when the entity's Idreferencia is
 * zero, first taking a new ID from DralaTra.getInstance().getNextID and storing it on the entity,
 * and otherwise updates the row with that ID. Both paths stamp DATAALTERACAO with
 * Contexto.Instance.DataHoraAtual. Excluir clears child rows in REFERENCIABANCARIA and
 * REFERENCIACOMERCIAL under the same ID before deleting the reference itself, and one shared
 * instance is reached through Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.referencia;

namespace com.pelnedex.crm.arquitetura.repository.referencia
{
    public class ReferenciaRepository : Repository, IRepository<Referencia>
    {
        private static ReferenciaRepository _Instance;
        public static ReferenciaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ReferenciaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The rows come in no set order, since the query has no ORDER BY.
        /// </summary>
        public List<Referencia> GetPorIDParceiro(long idParceiro)
        {
            string sql = @"SELECT R.IDREFERENCIA,
                                               R.NOME,
                                               R.TELEFONE,
                                               R.FAX,
                                               R.INFORMANTE,
                                               R.CONCEITO,
                                               R.IDPARCEIRO,
                                               R.DATAALTERACAO
                                          FROM REFERENCIA R 
                                         WHERE R.IDPARCEIRO = ?";
            return Select<Referencia>(sql, idParceiro);
        }

        public Referencia GetPorID(long IDReferencia)
        {
            string sql = @"SELECT R.IDREFERENCIA,
                                               R.NOME,
                                               R.TELEFONE,
                                               R.FAX,
                                               R.INFORMANTE,
                                               R.CONCEITO,
                                               R.IDPARCEIRO,
                                               R.DATAALTERACAO
                                          FROM REFERENCIA R 
                                         WHERE R.IDREFERENCIA = ?";
            // FirstOrDefault yields null when no row has this ID.
            return Select<Referencia>(sql, IDReferencia).FirstOrDefault();
        }

        public bool Salvar(Referencia entity)
        {
            object[] parameters = null;
            DCTipoOperacao DCOperacao = DCTipoOperacao.INSERCAO;

            // Zero marks an unsaved reference; the fresh ID is written onto the caller's entity
            // before the insert, so it stays there even if the insert affects no row.
            if (entity.Idreferencia == 0)
            {
                entity.Idreferencia = DralaTra.getInstance().getNextID("REFERENCIA");
                DCOperacao = DCTipoOperacao.INSERCAO;
            }
            else
            {
                DCOperacao = DCTipoOperacao.ALTERACAO;
            }

            switch (DCOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    // DataHoraAtual is read at save time, so DATAALTERACAO records when this call
                    // ran rather than any value held on the entity.
                    parameters = new object[]{entity.Idreferencia,
                                            entity.Nome, 
                                            entity.Telefone, 
                                            entity.Fax, 
                                            entity.Informante, 
                                            entity.Conceito,
                                            entity.Idparceiro,
                                            Contexto.Instance.DataHoraAtual};
                    // True only when Insert reports exactly one row; the values follow the column
                    // order.
                    return Insert(@"INSERT 
                                      INTO REFERENCIA (IDREFERENCIA, 
                                                       NOME, 
                                                       TELEFONE, 
                                                       FAX, 
                                                       INFORMANTE, 
                                                       CONCEITO, 
                                                       IDPARCEIRO, 
                                                       DATAALTERACAO)
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?)", parameters) == 1;
                case DCTipoOperacao.ALTERACAO:
                    // The SET values come first and Idreferencia last, matching the WHERE
                    // placeholder; the result is true only when exactly one row changed, so an ID
                    // with no stored row returns false.
                    parameters = new object[]{entity.Nome, 
                                            entity.Telefone, 
                                            entity.Fax, 
                                            entity.Informante, 
                                            entity.Conceito,
                                            entity.Idparceiro,
                                            Contexto.Instance.DataHoraAtual,
                                            entity.Idreferencia};

                    return Execute(@"UPDATE REFERENCIA 
                                        SET NOME = ?,
                                            TELEFONE = ?,
                                            FAX = ?,
                                            INFORMANTE = ?,
                                            CONCEITO = ?,
                                            IDPARCEIRO = ?,
                                            DATAALTERACAO = ?
                                      WHERE IDREFERENCIA = ?", parameters) == 1;
            }

            return false;
        }

        public bool Excluir(long ID)
        {
            // The reference ID is passed with each child table's own key column, and the children
            // go before the parent row.
            RemoverFilhos("REFERENCIABANCARIA", "IDREFERENCIABANCARIA", ID);
            RemoverFilhos("REFERENCIACOMERCIAL", "IDREFERENCIACOMERCIAL", ID);
            Delete("REFERENCIA", "IDREFERENCIA", ID);
            // True is returned without checking what the three calls did.
            return true;
        }

        public List<Referencia> Select()
        {
            throw new NotImplementedException();
        }
    }
}
