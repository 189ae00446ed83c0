/*
 * Persists advance records in the ADIANTAMENTO table through one shared repository instance.
 * Salvar chooses between insert and update from the id alone. For a new entity it first fetches a
 * fresh id from DralaTra. It stamps the row with the current user id taken from MobileContext.
 * Remover deletes the advance and then its ADIANTAMENTOVIAGEM child rows.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.adiantamento;
using com.pelnedex.crm.utils.enuns;
using System.Linq;
using SQLitePCL;

namespace com.pelnedex.crm.arquitetura.repository.adiantamento
{
    public class AdiantamentoRepository : Repository
    {
        /// <summary>
        /// Created on the first access of Instance and reused afterwards, so every caller shares
        /// this one object.
        /// </summary>
        private static AdiantamentoRepository _Instance;

        public static AdiantamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AdiantamentoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// An id of -1 marks a new record: the entity's id is replaced in place with the next
        /// ADIANTAMENTO value from DralaTra and a row is inserted. Any other id updates the
        /// existing row. Returns true when the insert or update reports more than zero affected
        /// rows.
        /// </summary>
        public Boolean Salvar(Adiantamento adiantamento)
        {
            var parametros = new List<object>();
            DCTipoOperacao operacao = DCTipoOperacao.Alteracao;
            string sql = string.Empty;

            if (adiantamento.idAdiantamento == -1)
            {
                operacao = DCTipoOperacao.Inclusao;
                adiantamento.idAdiantamento = DralaTra.getInstance().getNextID("ADIANTAMENTO");
            }

            switch (operacao)
            {
                case DCTipoOperacao.Inclusao:
                    sql = @"INSERT 
                                             INTO ADIANTAMENTO(IDADIANTAMENTO, 
                                                               DATA, 
                                                               VALOR, 
                                                               IDUSUARIO, 
                                                               DATAINICIOVIGENCIA, 
                                                               DATAFIMVIGENCIA)
                                           VALUES (?,?,?,?,?,?)";
                    parametros.Add(adiantamento.idAdiantamento);
                    parametros.Add(adiantamento.data);
                    parametros.Add(adiantamento.valor);
                    // IDUSUARIO comes from MobileContext, not from the entity, and the update
                    // branch writes it again, so saving an existing advance reassigns the row to
                    // the context's current user.
                    parametros.Add(MobileContext.Instance.getIdUsuario());
                    parametros.Add(adiantamento.dataInicioVigencia);
                    parametros.Add(adiantamento.dataFimVigencia);
                    return Insert(sql, parametros.ToArray(), true) > 0;
                case DCTipoOperacao.Alteracao:
                    sql = @"UPDATE ADIANTAMENTO
                                              SET DATA = ?, 
                                                  VALOR = ?, 
                                                  IDUSUARIO = ?, 
                                                  DATAINICIOVIGENCIA = ?, 
                                                  DATAFIMVIGENCIA = ?
                                            WHERE IDADIANTAMENTO = ?";
                    parametros.Add(adiantamento.data);
                    parametros.Add(adiantamento.valor);
                    parametros.Add(MobileContext.Instance.getIdUsuario());
                    parametros.Add(adiantamento.dataInicioVigencia);
                    parametros.Add(adiantamento.dataFimVigencia);
                    // The id is added last because parameters bind by position, and the WHERE
                    // placeholder follows the five SET placeholders.
                    parametros.Add(adiantamento.idAdiantamento);
                    return Execute(sql, parametros.ToArray(), true) > 0;
            }

            return false;
        }

        /// <summary>
        /// The result of deleting the ADIANTAMENTO row is not checked. The value returned is only
        /// that of removing the ADIANTAMENTOVIAGEM rows whose IDADIANTAMENTO matches.
        /// </summary>
        public Boolean Remover(Int64 idAdiantamento)
        {
            Delete("ADIANTAMENTO", idAdiantamento);
            return RemoverFilhos("ADIANTAMENTOVIAGEM", "IDADIANTAMENTO", idAdiantamento);
        }
    }
}
