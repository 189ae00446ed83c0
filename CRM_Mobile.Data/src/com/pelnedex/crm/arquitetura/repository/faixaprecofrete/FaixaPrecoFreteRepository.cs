/*
 * Looks up freight price bands (FAIXAPRECOFRETE rows) that are in force today. A band can be found
 * by the amount it must cover, by delivery branch and city, or as the widest band of a freight
 * table tied to a payment condition and a price table. Every query treats a null DATAFIMVIGENCIA
 * as open-ended, so a band stays in force from its start date onward. Callers reach the class
 * through the shared Instance, and its IRepository members for reading by ID, listing, saving and
 * deleting throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.faixaprecofrete;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.local;

namespace com.pelnedex.crm.arquitetura.repository.faixaprecofrete
{
    public class FaixaPrecoFreteRepository : Repository, IRepository<FaixaPrecoFrete>
    {
        private static FaixaPrecoFreteRepository _Instance;
        /// <summary>
        /// The instance is created on first access and then reused, so every caller shares one
        /// repository.
        /// </summary>
        public static FaixaPrecoFreteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FaixaPrecoFreteRepository();
                }
                return _Instance;
            }
        }

        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The lookup depends on valorFinal. With a value, it searches by amount and ignores the
        /// delivery arguments. Without one, it searches by IDFilialEntrega and the city of
        /// IDLocalEntrega.
        /// </summary>
        public FaixaPrecoFrete findFaixaPrecoFretePorTabelaPrecoFrete(long? idTabelaPrecoFrete, decimal? valorFinal, long? IDFilialEntrega = null, long? IDLocalEntrega = null)
        {
            if (valorFinal != null)
            {
                // Takes the band with the lowest VALORFINAL that still reaches the value. With
                // bands ending at 100, 500 and 1000, a value of 250 yields the 500 band, and a
                // value above every band yields null.
                return Select<FaixaPrecoFrete>(@"SELECT IDFAIXAPRECOFRETE,
                                                    PRECO
                                               FROM FAIXAPRECOFRETE 
                                              WHERE CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE))
                                                AND IDTABELAPRECOFRETE = ?
                                                AND VALORFINAL >= ?
                                              ORDER BY VALORFINAL
                                              LIMIT 1",
                                              new Object[] { idTabelaPrecoFrete, valorFinal }).FirstOrDefault();
            }
            else
            {
                // The delivery city comes from this LOCAL row. A null or unknown IDLocalEntrega
                // finds nothing and falls through to the empty result below.
                Local LocalEntrega = Select<Local>(@"SELECT L.IDLOCAL, L.IDCIDADE FROM LOCAL L WHERE L.IDLOCAL = ? LIMIT 1", new Object[] { IDLocalEntrega }).FirstOrDefault();

                if (LocalEntrega != null)
                {
                    return Select<FaixaPrecoFrete>(@"SELECT IDFAIXAPRECOFRETE,
                                                            PRECO
                                                       FROM FAIXAPRECOFRETE 
                                                      WHERE CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)
                                                        AND IDTABELAPRECOFRETE = ?
                                                        AND IDFILIALENTREGA = ?
                                                        AND IDCIDADEENTREGA = ?",
                                                  new Object[] { idTabelaPrecoFrete, IDFilialEntrega, LocalEntrega.idCidade }).FirstOrDefault();
                }
            }
            // An empty band, not null, is returned only when no delivery location was found. The
            // queries above return null when no band matches.
            return new FaixaPrecoFrete();
        }

        public FaixaPrecoFrete findFaixaPrecoFretePorDistanciaLimitada(long IDCondicaoPagamento, long IDTabelaPreco)
        {
            // Only freight tables with TIPOFRETE 9 linked to the payment condition and price table
            // count. Because the WHERE tests columns of B and C, the left joins keep no row that
            // lacks a table and a band in force. The band with the highest VALORFINAL wins, or the
            // result is null.
            return Select<FaixaPrecoFrete>(@"
                            SELECT C.IDFAIXAPRECOFRETE,
	                                C.PRECO,
	                                C.VALORFINAL
	                                FROM CONDICAOTABELAPRECO A
                            LEFT JOIN TABELAPRECOFRETE B ON A.IDTABELAPRECOFRETE = B.IDTABELAPRECOFRETE
                            LEFT JOIN FAIXAPRECOFRETE C ON A.IDTABELAPRECOFRETE = C.IDTABELAPRECOFRETE
                            WHERE A.IDCONDICAODEPAGAMENTO = ? 
                            AND A.IDTABELADEPRECO = ?
                            AND B.TIPOFRETE = 9
                            AND CURRENT_DATE BETWEEN DATE(C.DATAINICIOVIGENCIA) 
                            AND DATE(COALESCE(C.DATAFIMVIGENCIA, CURRENT_DATE))
                            ORDER BY VALORFINAL DESC LIMIT 1", new Object[] { IDCondicaoPagamento, IDTabelaPreco }).FirstOrDefault();
        }

        public FaixaPrecoFrete GetPorID(long ID)
        {
            throw new NotSupportedException();
        }

        public bool Salvar(FaixaPrecoFrete entity)
        {
            throw new NotSupportedException();
        }

        public List<FaixaPrecoFrete> Select()
        {
            throw new NotSupportedException();
        }
    }
}
