using CRM.DAO.interfaces;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// In-memory query cache keyed by a lowercased type or table prefix plus the SQL and its
    /// parameters. Every cache failure is swallowed, so callers simply fall back to the database.
    /// </summary>
    public class CacheDAO : AbstractDAO<Object>
    {
        /// <summary> Nomes das tabelas que serão guardadas em cache
        ///    Na DAO de Configurações, atualize o código de limpeza de cache também.
        /// </summary>
        private Object[] cacheList
        {
            // The array is rebuilt on every read. Names must stay lowercase, because
            // DeveFazerCache compares them with a lowercased type name, and RemoveCacheBySQL later
            // uses them to build key prefixes.
            get
            {
                return new[] {
                "silo"
                , "produto"
                , "unidadefederativa"
                , "usuario"
                , "filial"
                , "classedeproduto"
                , "cidade"
                , "unidadedemedida"
                , "produtoclasse"
                , "produtocultura"
                , "configuracoes"
                , "configuracao"
                , "regra"
                , "regraetapa"
                , "regraetapafaixaclassedeproduto"
                , "regraetapapapelprocesso"
                , "regraetapatiponegociacao"
                , "regraetapaemailacompanhamento"
                , "regraetapafaixacondicao"
                , "regraetapafaixaclassedeproduto"
                , "regraetapapapelprocesso"
                , "papelprocesso"
                , "tipodeatendimento"
                , "empresa"
                , "pvpedido"

                ,"pvtipodenegociacao"
                ,"pvmoeda"
                ,"pvcondicaopagamento"
                ,"pvtabelapreco"
                ,"pvtabelaprecoitem"
                ,"pvtipodocumentocobranca"
                ,"pvtabelaprecoitemprojecao"
                ,"pvconfiguradortiponegociacao"
                ,"pvconfiguradortiponegociacaovinculotiponegociacao"
                ,"pvconfiguradortiponegociacaofilial"
                ,"pvconfiguradortiponegociacaodoccobranca"
                ,"pvtabelaprecoitemcondicao"
                ,"pvcampanhatroca"
                ,"local"
                ,"parceiro"
                ,"registrante"
                ,"pessoajuridica"
                ,"pessoafisica"
                ,"atendimento"
                ,"pvpedidoparcela"
                ,"pvpedidodadobancario"
                ,"pvpedidodadocheque"
                ,"pvpedidoavalista"
                ,"pvpedidoitem"
                ,"pvpedidoclasseproduto"
                ,"pvpedidosubstituicao"
                ,"cultura"
                ,"safra"
                ,"pvcondicaopagamentoparcela"
                ,"tipoparceiro"
                ,"estoque"
                ,"parceiroassociado"
                ,"usuarioparceiro"
                ,"painelatendimentosatendimento"

                ,"pvtabelaprecocondicao"
                ,"tabelaprecofrete"

                ,"pvtabelaprecousuario"
                ,"pvtabelaprecofilial"
                ,"pvtabelaprecoufdestino"
                ,"pvtabelaprecolocalfaturamento"
                ,"pvtabelaprecotabelafrete"
                ,"pvtabelaprecosafra"

                ,"pvtabelaprecocondicao"
                ,"pvtabelaprecocondicaotabelafrete"

                ,"tipoveiculo"
                ,"maquina"
                ,"parceiromaquina"

                ,"pvcampanhaoferta"
                ,"pvcampanhaofertaproduto"
                ,"configuradorgeraldepedido"

                ,"pvpedidomaquinariousado"
                ,"registrantemarca"

                ,"pvcampanhaofertatabeladesconto"
                ,"pvcampanhaofertatabeladescontomarca"
                ,"pvcampanhaofertatabeladescontoparceirotop",
                "configuradorgeraldepedido"
                };
            }
        }
        /// <summary>
        /// When false, every method returns null or does nothing before touching the cache.
        /// </summary>
        private bool habilitaCacheNaMemoriaDoCelular = true;
        /// <summary>
        /// Entries expire at an absolute time: an entry added now expires two days later.
        /// </summary>
        private int cacheNumeroDias = 2;

        public CacheDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        private List<String> GetTablesSQL(String sql)
        {
            // Null means no cacheable table was found. Callers treat this the same as an empty
            // list.
            if (!habilitaCacheNaMemoriaDoCelular) return null;

            if (!String.IsNullOrEmpty(sql))
            {
                // The names are joined into one alternation with \b on both sides, so a name must
                // appear as a whole word. "produto" does not match inside "produtoclasse", while
                // "produtoclasse" itself does. Matching ignores case.
                var tables = Regex.Matches(sql, $@"\b({String.Join("|", cacheList)})\b", RegexOptions.IgnoreCase);
                if (tables.Count > 0)
                {
                    var list = new List<string>();
                    for (int i = 0; i < tables.Count; i++)
                    {
                        list.Add(tables[i].Value);
                    }
                    return list;
                }
            }
            return null;
        }

        /// <summary>
        /// Recupera o cache de uma determinada consulta
        /// 
        ///       A Key no cache é armazenada como:
        ///       (TFiltro)_SQL
        ///       E o valor é a lista do tipo Filtro
        /// </summary>
        public List<T> GetCache<T>(String sql, List<Object> parametros)
        {
            if (!habilitaCacheNaMemoriaDoCelular) return null;

            // For T = Avalista, sql "SELECT X" and parametros [1, "a"], the key is
            // "(avalista)_select x_1-a". The key is lowercased, so SQL that differs only in case
            // shares an entry.
            String chaveKey = ($"({typeof(T).Name})_{sql}_" + string.Join("-", parametros)).ToLower();
            List<T> dados = new CacheProvider().Get<List<T>>($"{chaveKey}");

            if (dados != null)
            {
                // A cloned copy is returned so that changes made by the caller do not alter the
                // cached list.
                return (List<T>)DeepCopyByExpressionTrees.CloneEntity(dados);
            }
            else
            {
                return null;
            }
        }
        private List<T> GetCacheBySQL<T>(String sql, List<Object> parametros)
        {
            if (!habilitaCacheNaMemoriaDoCelular) return null;

            var Tables = GetTablesSQL(sql);
            if (Tables.IsEmpty())
                return null;

            // Here the prefix is the matched table names instead of the type name, for example
            // "(produto)_...".
            String chaveKey = ($"({string.Join("-", Tables)})_{sql}_" + string.Join("-", parametros)).ToLower();
            return new CacheProvider().Get<List<T>>($"{chaveKey}");
        }

        /// <summary>
        /// Vai remover o cache com base na chave.
        /// Se a chave for nula ou vazia, NÃO vai remover 
        /// </summary>
        /// <param name="chaveKey"></param>
        public void RemoveCache(String chaveKey)
        {
            try
            {
                if (!habilitaCacheNaMemoriaDoCelular) return;
                if (String.IsNullOrEmpty(chaveKey))
                    return;

                // The table CONFIGURACOES holds the rows cached under the type Configuracao.
                if (chaveKey == "(configuracoes)")
                {
                    chaveKey = "(configuracao)";
                }

                // Every key added for T = object starts with "(object)", so this comparison
                // against "object_" does not depend on that.
                if (chaveKey != $"{typeof(object).Name.ToLower()}_")
                {
                    chaveKey = chaveKey.ToLower();

                    var keys = new CacheProvider().GetAllKeys();
                    // Removal is by prefix: "(produto)" clears every query cached for type
                    // Produto, whatever its SQL or parameters.
                    keys = keys.Where(s => s.StartsWith(chaveKey));
                    if (keys?.Count() > 0)
                    {
                        new CacheProvider().RemoveAll(keys.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                //Cache não vai impactar em nada
            }
        }
        /// <summary>
        /// Called when tables change. Each cacheable table found in sql clears the entries of the
        /// type with the same name.
        /// </summary>
        public void RemoveCacheBySQL(String sql)
        {
            try
            {
                if (!habilitaCacheNaMemoriaDoCelular) return;

                var Tables = GetTablesSQL(sql);
                if (Tables.IsEmpty())
                    return;

                Tables.ForEach(s =>
                {
                    // The parentheses make the prefix end exactly at the type name, so "(produto)"
                    // does not clear "(produtoclasse)" entries.
                    RemoveCache($"({s})".ToLower());
                });
            }
            catch (Exception)
            {
                //Cache não vai impactar em nada
            }
        }


        /// <summary>
        /// Adiciona ao cache
        ///       A Key no cache é armazenada como:
        ///       (TFiltro)_SQL
        ///       E o valor é a lista do tipo Filtro
        ///       
        /// Se o Tipo T NÃO estiver na lista que deve ser armazenado em cache, será IGNORADO
        /// Na prática, só alterar o método DeveFazerCache
        /// </summary>
        public async Task AddCacheAsync<T>(String sql, List<Object> parametros, List<T> dados)
        {
            try
            {
                if (!habilitaCacheNaMemoriaDoCelular) return;

                if (DeveFazerCache<T>())
                {
                    var chaveKey = ($"({typeof(T).Name})_{sql}_" + string.Join("-", parametros)).ToLower();
                    // Set runs on the thread pool through the default scheduler, and
                    // DenyChildAttach keeps tasks started inside it from attaching to it. Because
                    // the call is awaited, exceptions still reach the catch below.
                    await Task.Factory.StartNew(() =>
                    {
                        new CacheProvider().Set<List<T>>($"{chaveKey}", dados, DateTime.Now.AddDays(cacheNumeroDias));
                    }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
                }
            }
            catch (Exception)
            {
                //Cache não vai impactar em nada
            }
        }

        /// <summary>
        /// Adiciona ao cache
        /// 
        ///       A Key no cache é armazenada como:
        ///       (TFiltro)_SQL
        ///       E o valor é a lista do tipo Filtro
        /// 
        /// Se o Tipo T NÃO estiver na lista que deve ser armazenado em cache, será IGNORADO
        /// Na prática, só alterar o método DeveFazerCache
        /// </summary>
        public void AddCache<T>(string sql, List<object> parametros, List<T> dados)
        {
            try
            {
                    if (!habilitaCacheNaMemoriaDoCelular) return;

                // Only types whose lowercased name is in cacheList are stored. Any other T is
                // ignored without error.
                if (DeveFazerCache<T>())
                {
                    String chaveKey = ($"({typeof(T).Name})_{sql}_" + string.Join("-", parametros)).ToLower();
                    new CacheProvider().Set<List<T>>($"{chaveKey}", dados, DateTime.Now.AddDays(cacheNumeroDias));
                }
            }
            catch (Exception)
            {
                //Cache não vai impactar em nada
            }
        }

        /// <summary>
        /// Clears every entry in the provider, including entries not created through this class.
        /// </summary>
        public void EmptyAll()
        {
            try
            {
                if (!habilitaCacheNaMemoriaDoCelular) return;

                new CacheProvider().RemoveAll();
            }
            catch (Exception)
            {
                //Cache não vai impactar em nada
            }
        }


        /// <summary>
        /// Verifica se a classe T está na lsita de classes que deve ser armazenada em Cache
        ///       "Nomes das tabelas que serão guardadas em cache
        ///          Na DAO de Configurações, atualize o código de limpeza de cache também."
        /// </summary>
        public bool DeveFazerCache<T>()
        {
            // Avalista becomes "avalista", which is not in cacheList, so guarantor queries are
            // never cached.
            return (typeof(T).Name.ToLower()).In(cacheList);
        }
    }
}
