/*
 * Lists the products marked MAQUINARIO = 1 and the product classes, or groups, they belong to at
 * the depth set by the NIVEL_MAQUINA_GRUPO configuration. To find the groups, the code loads the
 * classes linked to those products, fetches their parent classes level by level until no more are
 * found, and then walks the tree down from the root classes to the configured depth. Filtering
 * products by group looks up each product's class at that depth and checks it against a
 * comma-separated id list. A missing or non-numeric configuration value gives depth 0.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.maquinaavenda;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.usuario;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.arquitetura.repository.maquinaavenda
{
    public class MaquinasVendaRepository : Repository, IMaquinasVendaRepository
    {
        private static MaquinasVendaRepository _Instance = null;
        public static MaquinasVendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                { _Instance = new MaquinasVendaRepository(); }
                return _Instance;
            }

        }

        /// <summary>
        /// Runs the same query as the async variant below; GetProdutosDisponivelVenda calls this
        /// synchronous one.
        /// </summary>
        public List<Produto> GetProdutosDisponiveisVendaFiltro()
        {
            string sql = @"SELECT DISTINCT(P.IDPRODUTO),
                                P.DESCRICAO
                          FROM PRODUTO P
                         WHERE P.MAQUINARIO = 1";

            return this.Select<Produto>(sql);
        }

        public async Task<List<Produto>> GetProdutosDisponiveisVendaFiltroAsync()
        {
            string sql = @"SELECT DISTINCT(P.IDPRODUTO),
                                P.DESCRICAO
                          FROM PRODUTO P
                         WHERE P.MAQUINARIO = 1";

            return await this.SelectAsync<Produto>(sql);
        }

        public async Task<List<long>> GetIdsProdutosDisponiveisVendaFiltroAsync()
        {
            string sql = @"SELECT DISTINCT(P.IDPRODUTO),
                                P.DESCRICAO
                          FROM PRODUTO P
                         WHERE P.MAQUINARIO = 1";

            return await this.SelectAsync<long>(sql);
        }

        //Estava tudo em memoria, mantive o codigo aqui
        public async Task<List<Produto>> GetProdutosDisponivelVenda(string idsGrupo)
        {
            List<Produto> produtos = GetProdutosDisponiveisVendaFiltro();

            // A null or empty idsGrupo returns every machinery product without filtering.
            if (string.IsNullOrEmpty(idsGrupo)) return produtos;

            // The ids are compared as text after splitting on commas only, so each entry must
            // equal the class id's ToString exactly. For example, "12,40" matches class 40, but
            // "12, 40" does not.
            string[] ids = idsGrupo.Split(',');

            List<Produto> produtoSelecionados = new List<Produto>();
            Configuracao nivelMaquinaGrupo = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
            int idnivelMaquinaGrupo = 0;
            // TryParse leaves 0 when the configuration or its value is null or not numeric.
            int.TryParse(nivelMaquinaGrupo?.valor, out idnivelMaquinaGrupo);

            foreach (Produto item in produtos)
            {
                // Runs one class lookup per product, at the configured depth.
                ClasseProduto classeDoProdutoDoGrupoSelecionado = ClasseProdutoRepository.Instance.GetClassePorNivel_Produto(item.idProduto, idnivelMaquinaGrupo);
                if (classeDoProdutoDoGrupoSelecionado != null && ids.Contains(classeDoProdutoDoGrupoSelecionado.idClasseProduto.ToString()))
                    produtoSelecionados.Add(item);
            }


            return produtoSelecionados;
        }


        static List<ClasseProduto> grupos = new List<ClasseProduto>();
        public async Task<List<ClasseProduto>> GetGruposDeProdutoDisponivelVendaAsync()
        {

            grupos = new List<ClasseProduto>();
            Configuracao nivelMaquinaGrupo = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
            int idnivelMaquinaGrupo = 0;
            int.TryParse(nivelMaquinaGrupo?.valor, out idnivelMaquinaGrupo);

            List<ClasseProduto> todasClasses = await GetClassesMaquinarioAsync();
            // The parent ids seed the upward walk. Each pass fetches those classes and then
            // collects their own parents, appending every row to todasClasses, and the loop ends
            // when a pass returns no rows. A parent shared by several classes can be appended more
            // than once.
            long[] IDsClasseProduto = todasClasses.Select(x => x.idClasseProdutoSuperior).ToArray();
            while (IDsClasseProduto != null && IDsClasseProduto.Length > 0)
            {
                var data = await GetClassesByListIdClasseAsync(IDsClasseProduto);
                IDsClasseProduto = data.Select(x => x.idClasseProdutoSuperior).ToArray();
                todasClasses.AddRange(data);
            }
            // BuscaClassePorNivel returns null when the depth is below 1, so the ?? turns that
            // into an empty list.
            grupos = this.BuscaClassePorNivel(todasClasses, null, idnivelMaquinaGrupo) ?? new List<ClasseProduto>();

            return grupos.Distinct().ToList();
        }

        /// <summary>
        /// Level 1 is the set of classes whose parent is 0, and each next level holds the classes
        /// whose parent is in the previous level. Each class found gets its Nivel set. Once nivel
        /// passes nivelDesejado, the previous level is returned. For example, with nivelDesejado 2:
        /// the nivel 1 call picks the roots, the nivel 2 call picks their children, and the nivel 3
        /// call returns those children. With nivelDesejado 0, the first call returns
        /// classesAnteriores, which is null.
        /// </summary>
        public List<ClasseProduto> BuscaClassePorNivel(List<ClasseProduto> classes, List<ClasseProduto> classesAnteriores, int nivelDesejado, int nivel = 1)
        {
            List<ClasseProduto> classesBuscadas = new List<ClasseProduto>();
            List<ClasseProduto> classeCurrent = new List<ClasseProduto>();

            //Caso ja tenha achado, joga isso para fora
            if (nivelDesejado < nivel)
            {
                classesBuscadas = classesAnteriores;
                return classesBuscadas;
            }

            //Nunca bata a base.
            if (classes == null || nivelDesejado < nivel) return classesBuscadas;

            //Nao tem anteriores e o nivel nao eh o que que queremos
            if (classesAnteriores == null)
            {
                classeCurrent = classes.Where(x => x.idClasseProdutoSuperior == 0).ToList();
                classeCurrent.ForEach(x => x.Nivel = nivel);
                classesBuscadas = BuscaClassePorNivel(classes, classeCurrent, nivelDesejado, nivel + 1);
            }
            else
            {
                // A class that appears several times in classes is selected once per copy, and
                // each copy gets its Nivel set.
                classeCurrent = classes.Where(x => classesAnteriores.Any(y => x.idClasseProdutoSuperior == y.idClasseProduto)).ToList();
                classeCurrent.ForEach(x => x.Nivel = nivel);
                classesBuscadas = BuscaClassePorNivel(classes, classeCurrent, nivelDesejado, nivel + 1);
            }

            return classesBuscadas;
        }

        public async Task<List<ClasseProduto>> GetClassesMaquinarioAsync()
        {
            // Returns only the directly linked classes; their ancestors come from
            // GetClassesByListIdClasseAsync.
            var sql = @"SELECT DISTINCT CP.*
	                FROM PRODUTOCLASSE PC
                       INNER JOIN CLASSEDEPRODUTO CP ON PC.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                       WHERE PC.IDPRODUTO IN (SELECT DISTINCT(P.IDPRODUTO)
                          FROM PRODUTO P
                         WHERE P.MAQUINARIO = 1)";
            return await this.SelectAsync<ClasseProduto>(sql);
        }





        public async Task<List<ClasseProduto>> GetClassesByListIdClasseAsync(long[] IDsClasseProduto)
        {
            // The empty check returns without querying, which avoids an empty IN () clause and
            // ends the upward loop in GetGruposDeProdutoDisponivelVendaAsync.
            if (IDsClasseProduto == null || IDsClasseProduto.Length == 0) return new List<ClasseProduto>();

            var sql = @"SELECT DISTINCT CP.* 
                                                                FROM CLASSEDEPRODUTO CP
                                                               WHERE CP.IDCLASSEDEPRODUTO IN (" + string.Join(",", IDsClasseProduto) + ")";

            return await this.SelectAsync<ClasseProduto>(sql);
        }
    }
}
