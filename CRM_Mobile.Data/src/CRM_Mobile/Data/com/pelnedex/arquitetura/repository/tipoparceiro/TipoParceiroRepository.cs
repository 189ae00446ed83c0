/*
 * Reads active partner types, the types linked to one partner and active partner groups through
 * the inherited Select helper, returning each result as a list of domain objects. One shared
 * instance is handed out through Instance. Both selector queries are limited to the business group
 * id from MobileContext and can be narrowed by a description fragment.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.grupoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.tipoparceiro
{
    public class TipoParceiroRepository : Repository
    {

        /// <summary>
        /// Created on the first read of Instance and reused by every later read.
        /// </summary>
        private static TipoParceiroRepository instance;
        public static TipoParceiroRepository Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new TipoParceiroRepository();
                }

                return instance;
            }
        }

        public List<TipoParceiro> findTipoParceiro()
        {
            // COALESCE turns a null ATIVO into 0, so only rows whose flag is exactly 1 are
            // returned; unlike the selectors, this query has no business group filter.
            String SQL = @"SELECT TP.IDTIPOPARCEIRO,
                               TP.CODIGO,
                               TP.DESCRICAO,
                               TP.ATIVO
                          FROM TIPOPARCEIRO TP 
                          WHERE COALESCE(TP.ATIVO, 0) = 1 ";


            return base.Select<TipoParceiro>(SQL);

        }

        public List<ParceiroTipoParceiro> GetParceiroTipoParceiro(long IDParceiro)
        {
            // The inner join drops link rows whose type is missing, while the left join keeps
            // types with no group, leaving the group columns null; the aliases TIPOPARCEIRO and
            // GRUPOPARCEIRO carry the two descriptions.
            String SQL = @"SELECT PTP.IDPARCEIROTIPOPARCEIRO,
                                  TP.IDTIPOPARCEIRO, 
                                  TP.DESCRICAO AS TIPOPARCEIRO,  
                                  PTP.DATAINICIOVIGENCIA, 
                                  PTP.DATAFIMVIGENCIA,                                  
                                  GP.IDGRUPOPARCEIRO,
                                  GP.DESCRICAO AS GRUPOPARCEIRO
                             FROM PARCEIROTIPOPARCEIRO PTP 
                             INNER JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO
                             LEFT JOIN GRUPOPARCEIRO GP USING (IDGRUPOPARCEIRO)
                             WHERE PTP.IDPARCEIRO = ? ";

            // IDParceiro fills the single ? placeholder.
            return base.Select<ParceiroTipoParceiro>(SQL,IDParceiro);
        }

        public List<GrupoParceiro> findGrupoParceiroSeletor(string Descricao = null)
        {
            string Where = string.Empty;
            object Parametro = null;

            // With a null or empty description, Where stays empty and every active group of the
            // business group is listed; with "abc" the clause becomes ILIKE '%abc%', a
            // case-insensitive substring match.
            if(!string.IsNullOrEmpty(Descricao))
            {
                Where = " AND DESCRICAO ILIKE '%' || ? || '%'";
                Parametro = Descricao;
            }

            // The business group id is put into the SQL text, while the description is passed as a
            // bound parameter.
            String SQL = string.Format(@"SELECT CODIGO,
                                   DESCRICAO,
                                   IDGRUPOPARCEIRO,
                                   ATIVO
                              FROM GRUPOPARCEIRO
                              WHERE COALESCE(ATIVO, 0) = 1
                                {0}
                                AND IDGRUPOEMPRESARIAL = {1}
                              ORDER BY DESCRICAO ASC", Where, MobileContext.Instance.getIdGrupoEmpresarial());


            return base.Select<GrupoParceiro>(SQL, Parametro);

        }

        public List<TipoParceiro> findTipoParceiroSeletor(string Descricao = null)
        {

            String Where = string.Empty;
            object Parametro = null;

            if(!string.IsNullOrEmpty(Descricao))
            {
                Where = " AND DESCRICAO ILIKE '%' || ? || '%'";
                Parametro = Descricao;
            }

            // Here {0} is the business group and {1} the optional filter, the reverse of the group
            // query above.
            String SQL = String.Format(@"SELECT IDTIPOPARCEIRO,
                                    DESCRICAO
                               FROM TIPOPARCEIRO
                               WHERE COALESCE(ATIVO, 0) = 1
                                 AND IDGRUPOEMPRESARIAL = {0}
                                 {1}
                               ORDER BY DESCRICAO", MobileContext.Instance.getIdGrupoEmpresarial(), Where);

            return base.Select<TipoParceiro>(SQL, Parametro);
        }

    }
}
