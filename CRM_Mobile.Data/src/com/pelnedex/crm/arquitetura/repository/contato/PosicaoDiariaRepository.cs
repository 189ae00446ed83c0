/*
 * Builds the current user's daily commission position in one query. It combines the partner's most
 * recent stored POSICAODIARIACOMISSAO row before today with a simulated commission computed live
 * from open sales orders. LEFT JOINs keep the user row even when either part is missing, leaving
 * those columns null. Access goes through a shared instance created on first use.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.acompanhamentocomissoes;
using com.pelnedex.crm.domain.acompanhamentocomissoes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.contato
{
    public class PosicaoDiariaRepository : Repository, IPosicaoDiariaRepository
    {
        /// <summary>
        /// Created on the first access of Instance and reused by all callers.
        /// </summary>
        private static PosicaoDiariaRepository _Instance;

        public static PosicaoDiariaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PosicaoDiariaRepository();
                }

                return _Instance;
            }
        }

        #region IPosicaoDiariaRepository implementation

        /// <summary>
        /// Subquery S sums item commissions per user over orders that are integrated or approved,
        /// not cancelled and not yet served. On a partially served order with quantity still
        /// pending, only the pending share counts: commission 100, quantity 10 and served 4 give
        /// (100/10)*(10-4) = 60. The date filter keeps a user with no position, or the partner's
        /// latest position dated before CURRENT_DATE, so today's row is skipped.
        /// </summary>
        public PosicaoDiaria findPosicaoDiaria()
        {
            var sql = @"SELECT PD.IDPOSICAODIARIACOMISSAO,
                                   U.IDPARCEIRO, 
                                   U.NOME USUARIO,
                                   PD.DATA,
                                   S.COMISSAO AS VALORCOMISSAOSIMULADA,
                                   PD.VALORCOMISSAOPREVISTA,
                                   PD.VALORCOMISSAOCONFIRMADA
                             FROM USUARIO U
                            INNER JOIN USUARIOPARCEIRO UP ON UP.IDUSUARIO = U.IDUSUARIO 
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = UP.IDPARCEIRO
                             LEFT JOIN POSICAODIARIACOMISSAO PD ON PD.IDPARCEIRO = P.IDPARCEIRO
                             LEFT JOIN (SELECT CAST(SUM(CASE WHEN (PV.PARCIALMENTEATENDIDO = 1 AND IPV.QUANTIDADEATENDIDA < IPV.QUANTIDADE)
		                                           THEN ((IPV.COMISSAO/IPV.QUANTIDADE) * (IPV.QUANTIDADE - IPV.QUANTIDADEATENDIDA))
		                                           ELSE IPV.COMISSAO END) AS NUMERIC(18,5)) AS COMISSAO, 
	                                           A.IDUSUARIO
	                                     FROM ITEMPEDIDOVENDA IPV
	                                    INNER JOIN PEDIDOVENDA PV ON PV.IDPEDIDOVENDA = IPV.IDPEDIDOVENDA
	                                    INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PV.IDATENDIMENTO
	                                    WHERE (PV.INTEGRADO = 1 OR PV.APROVADO = 1) 
	                                          AND PV.CANCELADO = 0
	                                          AND PV.ATENDIDO = 0
	                                    GROUP BY A.IDUSUARIO) S ON S.IDUSUARIO = U.IDUSUARIO
                            WHERE COALESCE(U.ATIVO, 1) = 1
                              AND U.IDUSUARIO = ?
                              AND (PD.DATA IS NULL OR PD.DATA = (SELECT MAX(DATA) FROM POSICAODIARIACOMISSAO WHERE IDPARCEIRO = P.IDPARCEIRO AND DATA < CURRENT_DATE))
                            GROUP BY PD.IDPOSICAODIARIACOMISSAO,
                                     U.IDUSUARIO, 
                                     U.NOME,
                                     PD.DATA,
                                     S.COMISSAO,
                                     PD.VALORCOMISSAOPREVISTA,
                                     PD.VALORCOMISSAOCONFIRMADA
                            ORDER BY U.NOME";

            // The placeholder takes the user id from MobileContext. The query can return one row
            // per linked partner, ordered by name, and FirstOrDefault keeps only the first, or the
            // default when no row passes the filters.
            return Select<PosicaoDiaria>(sql, MobileContext.Instance.getIdUsuario()).FirstOrDefault();
        }

        public bool Salvar(PosicaoDiaria entity)
        {
            throw new NotImplementedException();
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Implemented explicitly, so it is callable only through an
        /// IRepository&lt;PosicaoDiaria&gt; reference.
        /// </summary>
        List<PosicaoDiaria> IRepository<PosicaoDiaria>.Select()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Also explicit, so it is reachable only through the interface type.
        /// </summary>
        PosicaoDiaria IRepository<PosicaoDiaria>.GetPorID(long ID)
        {
            throw new NotImplementedException();
        }
    }
}
