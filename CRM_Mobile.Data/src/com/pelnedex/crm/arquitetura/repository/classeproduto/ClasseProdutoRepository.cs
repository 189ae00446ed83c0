using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.classeproduto;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.classeproduto
{
    /// <summary>
    /// The product class tree (CLASSEDEPRODUTO, each class pointing at its superior) of the
    /// company group, and the products (PRODUTOCLASSE) hanging from it. Levels count from the
    /// group's root classes, which are level 1.
    /// </summary>
    public class ClasseProdutoRepository : Repository, IClasseProdutoRepository
    {
        private static ClasseProdutoRepository _Instance;
        public static ClasseProdutoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ClasseProdutoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Every class of the group with its level (NIVEL) and the path of its superiors
        /// (SUPERIORES, each id between '|'), walked down from the roots. ativas leaves out inactive
        /// classes and, with them, everything under them.
        /// </summary>
        private static string ArvoreDeClasses(bool ativas)
        {
            string filtroAtivo = ativas ? " AND COALESCE(C.ATIVO, 1) = 1 " : "";
            return @"WITH RECURSIVE ARVORE(IDCLASSEDEPRODUTO, IDCLASSEDEPRODUTOSUPERIOR, DESCRICAO, ICONE, MAQUINARIO, NIVEL, SUPERIORES) AS (
                         SELECT C.IDCLASSEDEPRODUTO, C.IDCLASSEDEPRODUTOSUPERIOR, C.DESCRICAO, C.ICONE, C.MAQUINARIO, 1, '|'
                           FROM CLASSEDEPRODUTO C
                          WHERE C.IDCLASSEDEPRODUTOSUPERIOR IS NULL AND C.IDGRUPOEMPRESARIAL = ? " + filtroAtivo + @"
                         UNION ALL
                         SELECT C.IDCLASSEDEPRODUTO, C.IDCLASSEDEPRODUTOSUPERIOR, C.DESCRICAO, C.ICONE, C.MAQUINARIO, A.NIVEL + 1,
                                A.SUPERIORES || A.IDCLASSEDEPRODUTO || '|'
                           FROM CLASSEDEPRODUTO C
                          INNER JOIN ARVORE A ON A.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTOSUPERIOR
                          WHERE A.NIVEL < 20 " + filtroAtivo + @")";
        }

        public List<ClasseProduto> findClasseProdutoPorDescricao(long idGrupoEmpresarial)
        {
            return Select<ClasseProduto>(@"SELECT IDCLASSEDEPRODUTO, IDCLASSEDEPRODUTOSUPERIOR, DESCRICAO, ICONE
                                             FROM CLASSEDEPRODUTO
                                            WHERE IDGRUPOEMPRESARIAL = ? AND COALESCE(ATIVO, 1) = 1
                                            ORDER BY DESCRICAO", new object[] { idGrupoEmpresarial }) ?? new List<ClasseProduto>();
        }

        public List<ClasseProduto> GetClasseDeProdutoPorNivel(List<long> IDS)
        {
            if (IDS == null || IDS.Count == 0)
                return new List<ClasseProduto>();
            return Select<ClasseProduto>(@"SELECT IDCLASSEDEPRODUTO, IDCLASSEDEPRODUTOSUPERIOR, DESCRICAO, ICONE
                                             FROM CLASSEDEPRODUTO
                                            WHERE IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDS.Select(i => "?")) + @")
                                            ORDER BY DESCRICAO", IDS.Cast<object>().ToArray()) ?? new List<ClasseProduto>();
        }

        /// <summary>
        /// The classes at level nivel that lie under each of the given group, brand, line and family
        /// classes; with idObra, only the classes of that work site's machine rows (OBRAMAQUINAS) or above them.
        /// </summary>
        private string SqlClassesPorNivel(List<object> parametros, int nivel, long? IDFiltroGrupo, long? IDFiltroMarca, long? IDFiltroLinha, long? IDFiltroFamilia,
                                          long? idObra, bool ativas, bool apenasMaquinario)
        {
            parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            string sql = ArvoreDeClasses(ativas) + @"
                         SELECT A.IDCLASSEDEPRODUTO, A.IDCLASSEDEPRODUTOSUPERIOR, A.DESCRICAO, A.ICONE, A.NIVEL AS NIVEL
                           FROM ARVORE A
                          WHERE A.NIVEL = ? ";
            parametros.Add(nivel);
            foreach (long? filtro in new[] { IDFiltroGrupo, IDFiltroMarca, IDFiltroLinha, IDFiltroFamilia })
            {
                if (filtro != null)
                {
                    sql += " AND (A.SUPERIORES LIKE ? OR A.IDCLASSEDEPRODUTO = ?) ";
                    parametros.Add("%|" + filtro.Value + "|%");
                    parametros.Add(filtro.Value);
                }
            }
            if (apenasMaquinario)
            {
                sql += " AND COALESCE(A.MAQUINARIO, 0) = 1 ";
            }
            if (idObra != null)
            {
                sql += @" AND EXISTS (SELECT 1 FROM OBRAMAQUINAS OM
                                       INNER JOIN ARVORE AO ON AO.IDCLASSEDEPRODUTO = OM.IDCLASSEDEPRODUTO
                                       WHERE OM.IDOBRA = ?
                                         AND (AO.IDCLASSEDEPRODUTO = A.IDCLASSEDEPRODUTO OR AO.SUPERIORES LIKE '%|' || A.IDCLASSEDEPRODUTO || '|%')) ";
                parametros.Add(idObra.Value);
            }
            return sql + " ORDER BY A.DESCRICAO";
        }

        public List<ClasseProduto> GetClassesDeProdutoPorNivel(int nivel = 1, int Seletor = 1, long? IDFiltroGrupo = null, long? IDFiltroMarca = null, long? IDFiltroLinha = null, long? IDFiltroFamilia = null)
        {
            var parametros = new List<object>();
            string sql = SqlClassesPorNivel(parametros, nivel, IDFiltroGrupo, IDFiltroMarca, IDFiltroLinha, IDFiltroFamilia, null, true, false);
            return ComNivel(Select<ClasseProduto>(sql, parametros.ToArray()), nivel);
        }

        public async Task<List<ClasseProduto>> GetClassesDeProdutoPorNivelAsync(int nivel = 1, int Seletor = 1, long? IDFiltroGrupo = null, long? IDFiltroMarca = null,
            long? IDFiltroLinha = null, long? IDFiltroFamilia = null, long? idObra = null, bool? classesAtivas = false, bool comSugestoes = false)
        {
            // comSugestoes: the list a picker offers as suggestions, so only active classes.
            var parametros = new List<object>();
            string sql = SqlClassesPorNivel(parametros, nivel, IDFiltroGrupo, IDFiltroMarca, IDFiltroLinha, IDFiltroFamilia, idObra, classesAtivas == true || comSugestoes, false);
            return ComNivel(await SelectAsync<ClasseProduto>(sql, parametros.ToArray()), nivel);
        }

        public async Task<List<ClasseProduto>> GetClassesDeProdutoPorNivelMaquinarioAsync(int value, int v, long? iDGrupo, long? iDMarca, long? iDLinha, long? IDFiltroFamilia = null)
        {
            var parametros = new List<object>();
            string sql = SqlClassesPorNivel(parametros, value, iDGrupo, iDMarca, iDLinha, IDFiltroFamilia, null, true, true);
            return ComNivel(await SelectAsync<ClasseProduto>(sql, parametros.ToArray()), value);
        }

        private static List<ClasseProduto> ComNivel(List<ClasseProduto> classes, int nivel)
        {
            classes = classes ?? new List<ClasseProduto>();
            classes.ForEach(c => c.Nivel = nivel);
            return classes;
        }

        /// <summary>
        /// The active products of the class id or of any class under it (id null: of every class
        /// at level nivel), whose description contains Descricao.
        /// </summary>
        private string SqlProdutosPorNivel(List<object> parametros, long? id, int nivel, string Descricao)
        {
            parametros.Add(MobileContext.Instance.getIdGrupoEmpresarial());
            string sql = ArvoreDeClasses(true) + @"
                         SELECT DISTINCT P.IDPRODUTO, P.CODIGO, P.DESCRICAO
                           FROM PRODUTO P
                          INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                          INNER JOIN ARVORE A ON A.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                          WHERE COALESCE(P.ATIVO, 1) = 1 ";
            if (id != null)
            {
                sql += " AND (A.IDCLASSEDEPRODUTO = ? OR A.SUPERIORES LIKE ?) ";
                parametros.Add(id.Value);
                parametros.Add("%|" + id.Value + "|%");
            }
            else
            {
                sql += " AND A.NIVEL >= ? ";
                parametros.Add(nivel);
            }
            if (!string.IsNullOrEmpty(Descricao))
            {
                sql += " AND UPPER(P.DESCRICAO) LIKE ? ";
                parametros.Add("%" + Descricao.ToUpper() + "%");
            }
            return sql + " ORDER BY P.DESCRICAO";
        }

        public List<Produto> GetProdutosPorNivel(long? id, int nivel, string Descricao = "", string contexto = "")
        {
            var parametros = new List<object>();
            return Select<Produto>(SqlProdutosPorNivel(parametros, id, nivel, Descricao), parametros.ToArray()) ?? new List<Produto>();
        }

        public async Task<List<Produto>> GetProdutosPorNivelAsync(long? idClasse, int nivel, string Descricao = "", string contexto = "")
        {
            var parametros = new List<object>();
            return await SelectAsync<Produto>(SqlProdutosPorNivel(parametros, idClasse, nivel, Descricao), parametros.ToArray()) ?? new List<Produto>();
        }

        public async Task<List<Produto>> GetProdutosPorID(long? IDProduto)
        {
            return await SelectAsync<Produto>("SELECT IDPRODUTO, CODIGO, DESCRICAO FROM PRODUTO WHERE IDPRODUTO = ?", new object[] { IDProduto }) ?? new List<Produto>();
        }

        /// <summary>
        /// One step up the tree: with a product, the product's own class; otherwise the class above
        /// IDClasseProduto. Empty at the root.
        /// </summary>
        private string SqlClasseSuperior(long? IDClasseProduto, long? IDProduto, List<object> parametros)
        {
            if (IDProduto != null)
            {
                parametros.Add(IDProduto.Value);
                return @"SELECT C.IDCLASSEDEPRODUTO, C.IDCLASSEDEPRODUTOSUPERIOR, C.DESCRICAO, C.ICONE
                           FROM PRODUTOCLASSE PC
                          INNER JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                          WHERE PC.IDPRODUTO = ?";
            }
            parametros.Add(IDClasseProduto);
            return @"SELECT S.IDCLASSEDEPRODUTO, S.IDCLASSEDEPRODUTOSUPERIOR, S.DESCRICAO, S.ICONE
                       FROM CLASSEDEPRODUTO C
                      INNER JOIN CLASSEDEPRODUTO S ON S.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTOSUPERIOR
                      WHERE C.IDCLASSEDEPRODUTO = ?";
        }

        public List<ClasseProduto> GetClasseDeProdutoSuperior(long? IDClasseProduto, long? IDProduto)
        {
            var parametros = new List<object>();
            return Select<ClasseProduto>(SqlClasseSuperior(IDClasseProduto, IDProduto, parametros), parametros.ToArray()) ?? new List<ClasseProduto>();
        }

        public async Task<List<ClasseProduto>> GetClasseDeProdutoSuperiorAsync(long? IDClasseProduto, long? IDProduto)
        {
            var parametros = new List<object>();
            return await SelectAsync<ClasseProduto>(SqlClasseSuperior(IDClasseProduto, IDProduto, parametros), parametros.ToArray()) ?? new List<ClasseProduto>();
        }

        /// <summary>
        /// The product's class, or the class above it, that sits at level nivel of the tree.
        /// </summary>
        public ClasseProduto GetClassePorNivel_Produto(long idProduto, int nivel)
        {
            string sql = ArvoreDeClasses(false) + @"
                         SELECT C.IDCLASSEDEPRODUTO, C.IDCLASSEDEPRODUTOSUPERIOR, C.DESCRICAO, C.ICONE, C.NIVEL
                           FROM PRODUTOCLASSE PC
                          INNER JOIN ARVORE A ON A.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                          INNER JOIN ARVORE C ON (C.IDCLASSEDEPRODUTO = A.IDCLASSEDEPRODUTO OR A.SUPERIORES LIKE '%|' || C.IDCLASSEDEPRODUTO || '|%')
                          WHERE PC.IDPRODUTO = ? AND C.NIVEL = ?
                          LIMIT 1";
            var classe = Select<ClasseProduto>(sql, new object[] { MobileContext.Instance.getIdGrupoEmpresarial(), idProduto, nivel })?.FirstOrDefault();
            if (classe != null)
                classe.Nivel = nivel;
            return classe;
        }

        /// <summary>
        /// The active classes granted to the user at the branch, today.
        /// </summary>
        private const string SQL_CLASSES_USUARIO = @"SELECT DISTINCT C.IDCLASSEDEPRODUTO, C.IDCLASSEDEPRODUTOSUPERIOR, C.DESCRICAO, C.ICONE
                                                       FROM USUARIOPRODUTO UP
                                                      INNER JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
                                                      WHERE UP.IDUSUARIO = ? AND UP.IDFILIAL = ?
                                                        AND COALESCE(C.ATIVO, 1) = 1
                                                        AND CURRENT_DATE BETWEEN COALESCE(DATE(UP.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
                                                      ORDER BY C.DESCRICAO";

        public List<ClasseProduto> findClasseProdutoPorUsuario()
        {
            return Select<ClasseProduto>(SQL_CLASSES_USUARIO, new object[] { MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial() }) ?? new List<ClasseProduto>();
        }

        public async Task<List<ClasseProduto>> findClasseProdutoPorUsuarioAsync()
        {
            return await SelectAsync<ClasseProduto>(SQL_CLASSES_USUARIO, new object[] { MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial() }) ?? new List<ClasseProduto>();
        }
            /// <summary>
        /// True when the product is machinery: one of its classes, or a class above one of them,
        /// is flagged MAQUINARIO, the only class flag that marks machines, whose power the machine
        /// records (MAQUINA.POTENCIA) then have to give. False with no product.
        /// </summary>
        public async Task<bool> GetPotenciaObrigatoriaClasseProduto(long? IDProduto)
        {
            if (IDProduto == null)
                return false;
            return await ExecuteScalarAsync<int>(@"WITH RECURSIVE SUPERIORES(IDCLASSEDEPRODUTO, MAQUINARIO, NIVEL) AS (
                                                       SELECT C.IDCLASSEDEPRODUTO, C.MAQUINARIO, 1
                                                         FROM PRODUTOCLASSE PC
                                                        INNER JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                        WHERE PC.IDPRODUTO = ?
                                                       UNION
                                                       SELECT C.IDCLASSEDEPRODUTO, C.MAQUINARIO, S.NIVEL + 1
                                                         FROM SUPERIORES S
                                                        INNER JOIN CLASSEDEPRODUTO F ON F.IDCLASSEDEPRODUTO = S.IDCLASSEDEPRODUTO
                                                        INNER JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = F.IDCLASSEDEPRODUTOSUPERIOR
                                                        WHERE S.NIVEL < 20)
                                                   SELECT COUNT(*) FROM SUPERIORES WHERE COALESCE(MAQUINARIO, 0) = 1", new object[] { IDProduto.Value }) > 0;
        }
    }
}
