/*
 * Finds the INDICEPRODUTSILAGEM band that a silage consumption value falls into, treating each
 * row's VALORMAXIMO as the band's upper limit. GetPorConsumo is internal, so only code in the same
 * assembly can call it, and callers reach it through the shared Instance.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class IndiceProdutSilagemRepository : Repository, IRepository<IndiceProdutSilagem>
    {
        private static IndiceProdutSilagemRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one repository
        /// object.
        /// </summary>
        public static IndiceProdutSilagemRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IndiceProdutSilagemRepository();
                }

                return _Instance;
            }
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        public IndiceProdutSilagem GetPorID(long ID)
        {
            throw new NotImplementedException();
        }

        public bool Salvar(IndiceProdutSilagem entity)
        {
            throw new NotImplementedException();
        }

        public List<IndiceProdutSilagem> Select()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The &gt;= test, the ascending sort and LIMIT 1 together return the smallest limit not
        /// below the consumption. With limits 5, 12 and 20, a consumption of 12 gives the 12 band,
        /// 13 gives the 20 band, and 25 finds no row, so FirstOrDefault yields the default value.
        /// </summary>
        internal IndiceProdutSilagem GetPorConsumo(decimal consumo)
        {
            return Select<IndiceProdutSilagem>(@"SELECT IDINDICEPRODUTSILAGEM, 
                                                        CODIGO, 
                                                        DESCRICAO, 
                                                        VALORMAXIMO 
                                                   FROM INDICEPRODUTSILAGEM 
                                                  WHERE VALORMAXIMO >= ?
                                                  ORDER BY VALORMAXIMO 
                                                  LIMIT 1", consumo).FirstOrDefault();
        }
    }
}
