/*
 * Reads branches (FILIAL) together with their company, partner and site (LOCAL). Lookups are by
 * ID, for the user's current branch, or as the list of branches the logged-in user may access. The
 * user, business group, company and branch site all come from MobileContext, so the context must
 * be loaded before these calls. The two site lookups are asynchronous and the rest are
 * synchronous. The repository is one lazily created shared instance whose save, delete and
 * full-list members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.arquitetura.repository.filial
{
    public class FilialRepository : Repository, IRepository<Filial>
    {
        private static FilialRepository _Instance;
        /// <summary>
        /// The instance is created on first access and reused afterwards, so all callers share it.
        /// </summary>
        public static FilialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FilialRepository();
                }
                return _Instance;
            }
        }

        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        public Filial GetPorID(long ID)
        {
            // All joins are inner, so a branch missing its company, partner or site row yields
            // null, just as an unknown ID does. The aliases IDEMPRESA, NOMEEMPRESA and
            // DESCRICAOLOCAL name the joined columns as the result carries them.
            String Query = @"SELECT FILIAL.IDFILIAL, 
                                           EMPRESA.IDPARCEIRO IDEMPRESA, 
                                           PARCEIRO.NOME NOMEEMPRESA,
                                           LOCAL.IDLOCAL,
                                           LOCAL.DESCRICAO DESCRICAOLOCAL,
                                           EMPRESA.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL
                                      FROM FILIAL 
                                     INNER JOIN EMPRESA ON EMPRESA.IDPARCEIRO = FILIAL.IDPARCEIRO
                                     INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = EMPRESA.IDPARCEIRO
                                     INNER JOIN LOCAL ON LOCAL.IDLOCAL = FILIAL.IDLOCAL
                                     WHERE FILIAL.IDFILIAL = ?";
            return Select<Filial>(Query, ID).FirstOrDefault();
        }

        /// <summary>
        /// The site (LOCAL row) of the branch the user is working in; null when the context's
        /// branch site has no row.
        /// </summary>
        public async System.Threading.Tasks.Task<com.pelnedex.crm.domain.local.Local> findFilialUsuario()
        {
            return (await SelectAsync<com.pelnedex.crm.domain.local.Local>("SELECT L.* FROM LOCAL L WHERE L.IDLOCAL = ?", MobileContext.Instance.getIdLocalFilial())).FirstOrDefault();
        }

        /// <summary>
        /// The site (LOCAL row) of a branch, the branch being the company partner's place the
        /// FILIAL row names; null when the branch has none.
        /// </summary>
        public async System.Threading.Tasks.Task<com.pelnedex.crm.domain.local.Local> getFilialPorPessoaAsync(long idFilial)
        {
            return (await SelectAsync<com.pelnedex.crm.domain.local.Local>(@"SELECT L.*
                                                                               FROM FILIAL F
                                                                              INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                                              WHERE F.IDFILIAL = ?", idFilial)).FirstOrDefault();
        }

        public bool Salvar(Filial entity)
        {
            throw new NotSupportedException();
        }

        public List<Filial> Select()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Seleciona filiais na qual o usuário tem permissão de acesso
        /// </summary>
        public List<Filial> getFilialPorUsuario_PlanoDeInsumo(String descricao = "")
        {
            List<Object> Parametros = new List<object>() { };
            // Unites two permission sources: web profiles whose access profile has AMBIENTE 'M' or
            // 'W', and pocket profiles whose grant has AMBIENTE 'P'. UNION and DISTINCT leave a
            // single row for a branch granted by both sources.
            String SQLQuery = @"SELECT DISTINCT IDFILIAL, 
                                            IDLOCAL,
                                            DESCRICAOLOCAL,
                                            IDEMPRESA,
                                            IDGRUPOEMPRESARIAL,
                                            NOMEEMPRESA
                              FROM (SELECT F.IDFILIAL,
                                           L.IDLOCAL,
                                           L.DESCRICAO AS DESCRICAOLOCAL,
                                           E.IDPARCEIRO AS IDEMPRESA,
                                           GE.IDGRUPOEMPRESARIAL,
                                           PE.NOME AS NOMEEMPRESA
                                      FROM PERFILUSUARIOFILIALWEB PF
                                     INNER JOIN USUARIO U ON PF.IDUSUARIO = U.IDUSUARIO
                                     INNER JOIN FILIAL F ON PF.IDFILIAL = F.IDFILIAL
                                     INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO
                                     INNER JOIN PARCEIRO PE ON PE.IDPARCEIRO = E.IDPARCEIRO
                                      LEFT JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL
                                     INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                     INNER JOIN PERFILACESSOWEB PA ON PF.IDPERFILACESSOWEB = PA.IDPERFILACESSOWEB 
                                                                  AND (PA.AMBIENTE = 'M' OR PA.AMBIENTE = 'W')
                                     WHERE U.IDUSUARIO = ?
                                       AND GE.IDGRUPOEMPRESARIAL = ?
                                       AND E.IDPARCEIRO = ?
                                       AND CURRENT_DATE BETWEEN PF.DATAINICIOVIGENCIA AND COALESCE(PF.DATAFIMVIGENCIA, CURRENT_DATE)
                                       AND COALESCE(L.ATIVO, 1) = 1 
                                       AND COALESCE(L.ELIMINADO, 0) = 0
                                    UNION
                                    SELECT F.IDFILIAL,
                                           L.IDLOCAL,
                                           L.DESCRICAO AS DESCRICAOLOCAL,
                                           E.IDPARCEIRO AS IDEMPRESA,
                                           GE.IDGRUPOEMPRESARIAL,
                                           PE.NOME AS NOMEEMPRESA
                                      FROM PERFILUSUARIOFILIALPOCKET PUFP
                                     INNER JOIN FILIAL F USING(IDFILIAL)
                                     INNER JOIN EMPRESA E ON E.IDPARCEIRO = F.IDPARCEIRO
                                     INNER JOIN PARCEIRO PE ON PE.IDPARCEIRO = E.IDPARCEIRO
                                      LEFT JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL
                                     INNER JOIN LOCAL L USING(IDLOCAL)
                                     INNER JOIN PERFILACESSOPOCKET PAP USING(IDPERFILACESSOPOCKET)
                                     INNER JOIN USUARIO U ON U.IDUSUARIO = PUFP.IDUSUARIO
                                     WHERE U.IDUSUARIO = ?
                                       AND GE.IDGRUPOEMPRESARIAL = ?
                                       AND E.IDPARCEIRO = ?
                                       AND PUFP.AMBIENTE = 'P'
                                       AND CURRENT_DATE BETWEEN PUFP.DATAINICIOVIGENCIA AND COALESCE(PUFP.DATAFIMVIGENCIA, CURRENT_DATE)
                                       AND COALESCE(L.ATIVO,1) = 1 
                                       AND COALESCE(L.ELIMINADO,0) = 0) AS TABELA";
            // Six values in placeholder order: user, group and company for the first SELECT, then
            // the same three again for the second. Any change to either half's WHERE has to keep
            // this order in step.
            Parametros.Add(MobileContext.Instance.getIdUsuario());
            Parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            Parametros.Add(MobileContext.Instance.getIdEmpresa());
            Parametros.Add(MobileContext.Instance.getIdUsuario());
            Parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            Parametros.Add(MobileContext.Instance.getIdEmpresa());
            // The result is empty, not null, when the user has no valid grant in the current group
            // and company.
            return Select<Filial>(SQLQuery, Parametros.ToArray());
        }
    }
}
