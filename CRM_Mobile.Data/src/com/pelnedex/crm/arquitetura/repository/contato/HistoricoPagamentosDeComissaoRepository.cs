/*
 * Lists commission payment history for the current user through one shared repository instance.
 * The query joins the user to its partners via USUARIOPARCEIRO, then to the
 * HISTORICOPAGAMENTOSDECOMISSAO rows of those partners. The user id that drives it is read from
 * MobileContext.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.acompanhamentocomissoes;
using com.pelnedex.crm.domain.acompanhamentocomissoes;

namespace com.pelnedex.crm.arquitetura.repository.contato
{

    public class HistoricoPagamentosDeComissaoRepository : Repository, IHistoricoPagamentosDeComissaoRepository
    {
        /// <summary>
        /// Created on the first access of Instance and shared by every caller afterwards.
        /// </summary>
        private static HistoricoPagamentosDeComissaoRepository _Instance;

        public static HistoricoPagamentosDeComissaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new HistoricoPagamentosDeComissaoRepository();
                }

                return _Instance;
            }
        }

        
        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns history rows for partners linked to the current user, newest payment date first.
        /// A user whose ATIVO is set to anything other than 1, or who has no linked partner, gets
        /// an empty list; COALESCE treats a null ATIVO as active. Grouping on the history id and
        /// its fields folds rows that the joins repeat, so each payment appears once. The user's
        /// name comes back under the alias USUARIO.
        /// </summary>
        public List<HistoricoPagamentosDeComissao> findHistoricoPagamentosDeComissao()
        {
            var sql = @"SELECT H.IDHISTORICOPAGAMENTOSDECOMISSAO,
                                                                            P.IDPARCEIRO, 
                                                                            U.NOME USUARIO,
                                                                            H.DESCRICAOPAGAMENTO, 
                                                                            H.DATAPAGAMENTOCOMISSAO,
                                                                            H.VALORPAGO
                                                                      FROM USUARIO U
                                                                     INNER JOIN USUARIOPARCEIRO UP ON UP.IDUSUARIO = U.IDUSUARIO 
                                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = UP.IDPARCEIRO
                                                                     INNER JOIN HISTORICOPAGAMENTOSDECOMISSAO H ON H.IDPARCEIRO = P.IDPARCEIRO
                                                                     WHERE COALESCE(U.ATIVO, 1) = 1
                                                                       AND U.IDUSUARIO = ?
                                                                     GROUP BY H.IDHISTORICOPAGAMENTOSDECOMISSAO,
                                                                              U.IDUSUARIO, 
                                                                              U.NOME,
                                                                              H.DESCRICAOPAGAMENTO, 
                                                                              H.DATAPAGAMENTOCOMISSAO,
                                                                              H.VALORPAGO
                                                                     ORDER BY H.DATAPAGAMENTOCOMISSAO DESC";

            // The single placeholder is bound to the user id read from MobileContext on each call,
            // so results follow whichever user the context holds at that moment.
            return Select<HistoricoPagamentosDeComissao>(sql, MobileContext.Instance.getIdUsuario());
        }

        public bool Salvar(HistoricoPagamentosDeComissao entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Implemented explicitly, so it can only be called through an
        /// IRepository&lt;HistoricoPagamentosDeComissao&gt; reference, not on the class itself.
        /// </summary>
        List<HistoricoPagamentosDeComissao> IRepository<HistoricoPagamentosDeComissao>.Select()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Also explicit, so it is reachable only through the interface type.
        /// </summary>
        HistoricoPagamentosDeComissao IRepository<HistoricoPagamentosDeComissao>.GetPorID(long ID)
        {
            throw new NotImplementedException();
        }
    }
}
