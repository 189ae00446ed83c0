/*
 * Finds the INDICEPRODUTLEITE band that a milk production value falls into, treating each row's
 * VALORMAXIMO as the band's upper limit. GetPorProducao is internal, so only code in the same
 * assembly can call it, and callers reach it through the shared Instance.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class IndiceProdutLeiteRepository : Repository, IRepository<IndiceProdutLeite>
    {
        private static IndiceProdutLeiteRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one repository
        /// object.
        /// </summary>
        public static IndiceProdutLeiteRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IndiceProdutLeiteRepository();
                }

                return _Instance;
            }
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        public IndiceProdutLeite GetPorID(long ID)
        {
            throw new NotImplementedException();
        }

        public bool Salvar(IndiceProdutLeite entity)
        {
            throw new NotImplementedException();
        }

        public List<IndiceProdutLeite>Select()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sorting by VALORMAXIMO and taking LIMIT 1 picks the tightest upper bound. With bands
        /// capped at 10, 20 and 30, a production of 15 or 20 returns the 20 band. A production of
        /// 35 matches no row, so FirstOrDefault yields the default value.
        /// </summary>
        internal IndiceProdutLeite GetPorProducao(decimal producao)
        {
            return Select<IndiceProdutLeite>(@"SELECT IDINDICEPRODUTLEITE, 
                                                      CODIGO, 
                                                      DESCRICAO, 
                                                      VALORMAXIMO 
                                                 FROM INDICEPRODUTLEITE 
                                                WHERE VALORMAXIMO >= ? 
                                                ORDER BY VALORMAXIMO 
                                                LIMIT 1", producao).FirstOrDefault();
        }
    }
}
