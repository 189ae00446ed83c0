/*
 * Reads and writes dairy-herd diet rows in the DIETAREBANHOLEITEIRO table through the inherited
 * Select, Insert, Execute and Delete helpers, and condenses a survey's diets into one summary
 * entry per feed product. The find methods and GetPorID run the same wide join, which attaches
 * herd category, lactating group, animal, product names and product composition to each diet row.
 * findResumoProdutoDietaRebanhoLeiteiro calls findDietaRebanhoLeiteiro and makes two passes over
 * its rows. The first pass records which lactating groups and single animals have their own diet
 * in each herd. The second pass deducts those from herd-wide diets, totals consumption per
 * product, and uses the two populaConsumoMes overloads to build and then add to twelve monthly
 * totals. Salvar inserts when the id is -1 and updates otherwise.
 */
using com.pelnedex.crm;
using com.pelnedex.crm.contracts;
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.enuns;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    /// <summary>
    /// Repository for diet rows. Each row is tied to a herd and may also be tied to a lactating
    /// group or to a single animal. It implements IRepository&lt;DietaRebanhoLeiteiro&gt;, but its
    /// parameterless Select throws, so reads go through a survey id with a year, or a diet id. It
    /// holds no instance fields, so all state lives in the database and in the locals of each call.
    /// </summary>
    public class DietaRebanhoLeiteiroRepository : Repository, IRepository<DietaRebanhoLeiteiro>
    {
        /// <summary>
        /// Backing field for Instance. It stays null until the first read of Instance creates the
        /// repository.
        /// </summary>
        static DietaRebanhoLeiteiroRepository _Instance = null;
        /// <summary>
        /// Shared repository object, created on first access. The first read builds it and stores
        /// it in _Instance, and every later read returns that same object.
        /// </summary>
        public static DietaRebanhoLeiteiroRepository Instance
        {

            get
            {
                // Only the first read finds the field null and constructs the object. Later reads
                // skip straight to the return.
                if (_Instance == null)
                {
                    _Instance = new DietaRebanhoLeiteiroRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns every diet of a survey, matched through the herd's IDVISTORIAREBANHOLEITEIRO.
        /// Each row carries herd category, lactating group, animal, product names, composition
        /// values and the twelve monthly amounts per feed. The survey id is bound to the single ?
        /// placeholder. The optional herd, lactating group or animal ids narrow the rows through
        /// text appended after that placeholder. IDRebanhoLeiteiro has no default, so callers must
        /// pass it explicitly, but null is accepted and then adds no herd condition.
        /// </summary>
        public List<DietaRebanhoLeiteiro> findDietasRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro, Nullable<long> IDRebanhoLeiteiro, Nullable<long> IDRebanhoLactantes = null, Nullable<long> IDAnimalRebanhoLeiteiro = null)
        {
                        
            // Stays empty when no optional id has a value, so the WHERE clause keeps only the
            // survey condition.
            String qryFiltros = "";

            // HasValue is tested before Value is read, so a null herd id adds nothing and never
            // throws.
            if(IDRebanhoLeiteiro.HasValue)
            {
                // The herd id is a long, so it is written as decimal digits straight into the SQL
                // text instead of going through a placeholder. For herd 12 the fragment reads '
                // AND DRL.IDREBANHOLEITEIRO = 12'.
                qryFiltros = " AND DRL.IDREBANHOLEITEIRO = " + IDRebanhoLeiteiro.Value.ToString();
            }

            if (IDRebanhoLactantes.HasValue)
            {
                // Narrows the rows to the diet of one lactating group, matched on the diet's own
                // IDREBANHOLACTANTES column rather than on the joined REBANHOLACTANTES table.
                qryFiltros = " AND DRL.IDREBANHOLACTANTES = " + IDRebanhoLactantes.Value.ToString();
            }

            if (IDAnimalRebanhoLeiteiro.HasValue)
            {
                // Narrows the rows to the diet recorded for one animal, matched on the diet's
                // IDANIMALREBANHOLEITEIRO column.
                qryFiltros = " AND DRL.IDANIMALREBANHOLEITEIRO = " + IDAnimalRebanhoLeiteiro.Value.ToString();
            }


            // The inner joins to REBANHOLEITEIRO and CATEGORIAANIMAL return a diet only when its
            // herd and that herd's category exist. The LEFT JOINs to PRODUTO, COMPOSICAOPRODUTO,
            // REBANHOLACTANTES and ANIMALREBANHOLEITEIRO leave descriptions, composition values
            // and PLANTEL_LACTANTES null when the diet names no such product, group or animal. The
            // survey id follows the SQL as the one bound value. The last argument carries an
            // ordering clause by ANO ascending, then DATACADASTRO descending.
            return Select<DietaRebanhoLeiteiro>(
                                                @"SELECT DRL.IDDIETAREBANHOLEITEIRO AS IDDIETAREBANHOLEITEIRO, 
                                                         DRL.IDREBANHOLEITEIRO AS IDREBANHOLEITEIRO, 
                                                         CA.DESCRICAO AS DESCRICAO_REBANHOLEITEIRO,
                                                         
                                                         DRL.IDREBANHOLACTANTES AS IDREBANHOLACTANTES,
                                                         RLA.DESCRICAO AS DESCRICAO_REBANHOLACTANTES,
                                                         
                                                         DRL.IDANIMALREBANHOLEITEIRO AS IDANIMALREBANHOLEITEIRO, 
                                                         ARL.DESCRICAO AS DESCRICAO_ANIMALREBANHOLEITEIRO,

                                                         DRL.IDPRODUTORACAO AS IDPRODUTORACAO, 
                                                         PR.DESCRICAO AS DESCRICAO_PRODUTORACAO, 
                                                         DRL.CONSUMORACAO AS CONSUMORACAO, 
                                                         CPR.MATERIASECA AS MATERIASECA_RACAO, 
                                                         CPR.PROTEINABRUTA AS PROTEINABRUTA_RACAO, 
                                                         CPR.NUTDIGTOTAIS AS NUTDIGTOTAIS_RACAO,

                                                         DRL.IDPRODUTOSILAGEM AS IDPRODUTOSILAGEM, 
                                                         PS.DESCRICAO AS DESCRICAO_PRODUTOSILAGEM, 
                                                         DRL.CONSUMOSILAGEM AS CONSUMOSILAGEM, 
                                                         CPS.MATERIASECA AS MATERIASECA_SILAGEM, 
                                                         CPS.PROTEINABRUTA AS PROTEINABRUTA_SILAGEM, 
                                                         CPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_SILAGEM, 


                                                         DRL.IDPRODUTOFENO AS IDPRODUTOFENO, 
                                                         PF.DESCRICAO AS DESCRICAO_PRODUTOFENO, 
                                                         DRL.CONSUMOFENO AS CONSUMOFENO, 
                                                         CPF.MATERIASECA AS MATERIASECA_FENO, 
                                                         CPF.PROTEINABRUTA AS PROTEINABRUTA_FENO, 
                                                         CPF.NUTDIGTOTAIS AS NUTDIGTOTAIS_FENO,


                                                         DRL.IDPRODUTOPRESECADO AS IDPRODUTOPRESECADO, 
                                                         PPS.DESCRICAO AS DESCRICAO_PRODUTOPRESECADO, 
                                                         DRL.CONSUMOPRESECADO AS CONSUMOPRESECADO, 
                                                         CPPS.MATERIASECA AS MATERIASECA_PRESECADO, 
                                                         CPPS.PROTEINABRUTA AS PROTEINABRUTA_PRESECADO, 
                                                         CPPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_PRESECADO,

                                                         RLA.NUMEROANIMAIS AS PLANTEL_LACTANTES, 
                                                         RL.NUMEROANIMAIS AS NUMEROANIMAIS_REBANHOLEITEIRO, 

                                                         RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 

                                                         DRL.ANO, 
                                                         DRL.CONSUMORACAO_MES1, 
                                                         DRL.CONSUMORACAO_MES2, 
                                                         DRL.CONSUMORACAO_MES3, 
                                                         DRL.CONSUMORACAO_MES4, 
                                                         DRL.CONSUMORACAO_MES5, 
                                                         DRL.CONSUMORACAO_MES6, 
                                                         DRL.CONSUMORACAO_MES7, 
                                                         DRL.CONSUMORACAO_MES8, 
                                                         DRL.CONSUMORACAO_MES9, 
                                                         DRL.CONSUMORACAO_MES10, 
                                                         DRL.CONSUMORACAO_MES11, 
                                                         DRL.CONSUMORACAO_MES12, 
                                                         DRL.CONSUMOSILAGEM_MES1, 
                                                         DRL.CONSUMOSILAGEM_MES2, 
                                                         DRL.CONSUMOSILAGEM_MES3, 
                                                         DRL.CONSUMOSILAGEM_MES4, 
                                                         DRL.CONSUMOSILAGEM_MES5, 
                                                         DRL.CONSUMOSILAGEM_MES6, 
                                                         DRL.CONSUMOSILAGEM_MES7, 
                                                         DRL.CONSUMOSILAGEM_MES8, 
                                                         DRL.CONSUMOSILAGEM_MES9, 
                                                         DRL.CONSUMOSILAGEM_MES10, 
                                                         DRL.CONSUMOSILAGEM_MES11, 
                                                         DRL.CONSUMOSILAGEM_MES12,

                                                         DRL.CONSUMOFENO_MES1, 
                                                         DRL.CONSUMOFENO_MES2, 
                                                         DRL.CONSUMOFENO_MES3, 
                                                         DRL.CONSUMOFENO_MES4, 
                                                         DRL.CONSUMOFENO_MES5, 
                                                         DRL.CONSUMOFENO_MES6, 
                                                         DRL.CONSUMOFENO_MES7, 
                                                         DRL.CONSUMOFENO_MES8, 
                                                         DRL.CONSUMOFENO_MES9, 
                                                         DRL.CONSUMOFENO_MES10, 
                                                         DRL.CONSUMOFENO_MES11, 
                                                         DRL.CONSUMOFENO_MES12,

                                                         DRL.CONSUMOPRESECADO_MES1, 
                                                         DRL.CONSUMOPRESECADO_MES2, 
                                                         DRL.CONSUMOPRESECADO_MES3, 
                                                         DRL.CONSUMOPRESECADO_MES4, 
                                                         DRL.CONSUMOPRESECADO_MES5, 
                                                         DRL.CONSUMOPRESECADO_MES6, 
                                                         DRL.CONSUMOPRESECADO_MES7, 
                                                         DRL.CONSUMOPRESECADO_MES8, 
                                                         DRL.CONSUMOPRESECADO_MES9, 
                                                         DRL.CONSUMOPRESECADO_MES10, 
                                                         DRL.CONSUMOPRESECADO_MES11, 
                                                         DRL.CONSUMOPRESECADO_MES12,


                                                         DRL.DATACADASTRO AS DATACADASTRO
                                                    FROM DIETAREBANHOLEITEIRO DRL
                                                   INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
                                                   INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL
                                                    LEFT JOIN PRODUTO PS ON PS.IDPRODUTO = DRL.IDPRODUTOSILAGEM
                                                    LEFT JOIN COMPOSICAOPRODUTO CPS ON CPS.IDPRODUTO = PS.IDPRODUTO
                                                    LEFT JOIN PRODUTO PR ON PR.IDPRODUTO = DRL.IDPRODUTORACAO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPR ON CPR.IDPRODUTO = PR.IDPRODUTO

                                                    LEFT JOIN PRODUTO PF ON PF.IDPRODUTO = DRL.IDPRODUTOFENO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPF ON CPF.IDPRODUTO = PF.IDPRODUTO

                                                    LEFT JOIN PRODUTO PPS ON PPS.IDPRODUTO = DRL.IDPRODUTOPRESECADO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPPS ON CPPS.IDPRODUTO = PPS.IDPRODUTO

                                                    LEFT JOIN REBANHOLACTANTES RLA ON RLA.IDREBANHOLACTANTES = DRL.IDREBANHOLACTANTES
                                                    LEFT JOIN ANIMALREBANHOLEITEIRO ARL ON ARL.IDANIMALREBANHOLEITEIRO = DRL.IDANIMALREBANHOLEITEIRO
                                                   WHERE RL.IDVISTORIAREBANHOLEITEIRO = ? " + qryFiltros

                                                , IDVistoriaRebanhoLeiteiro
                                                ," ORDER BY DRL.ANO ASC, DRL.DATACADASTRO DESC "
                                                );
        }

        /// <summary>
        /// Returns the diets of one survey and year, keeping only herds whose category has a
        /// CONFREBANHOLEITEIRO row with CONTROLECONSUMONECESSIDADE = 1. An optional list of
        /// category ids narrows the rows further. These rows are the input of
        /// findResumoProdutoDietaRebanhoLeiteiro. Unlike findDietasRebanhoLeiteiro, every value
        /// here is bound to a placeholder, including the category ids, and no ordering clause is
        /// passed.
        /// </summary>
        public List<DietaRebanhoLeiteiro> findDietaRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro, Int32 Ano, String categoriaAnimal = "")
        {
            
            // Holds the optional IN filter. It stays empty when categoriaAnimal is null or empty,
            // and the query then covers every flagged category.
            String qryFiltros = "";
            // Parameters are positional. The survey id and the year fill the two ? marks of the
            // base query in that order. Any category values follow, so they line up with the IN
            // list appended after AND DRL.ANO = ?.
            List<Object> parameters = new List<Object>() { IDVistoriaRebanhoLeiteiro, Ano };

            if(!String.IsNullOrEmpty(categoriaAnimal))
            {
                // One ? is added for each category piece, so the IN list always has exactly as
                // many placeholders as values added to parameters.
                List<String> marcadores = new List<String>();
                // categoriaAnimal is a comma-separated list, and each piece is handled on its own.
                // '3,7' and ' 3 , 7 ' therefore give the same two values.
                foreach (String categoria in categoriaAnimal.Split(','))
                {
                    // Surrounding spaces are removed first and then leading and trailing single
                    // quotes. A quoted list such as "'3', '7'" becomes the pieces 3 and 7, while
                    // quotes inside a piece stay in place.
                    String valor = categoria.Trim().Trim('\'');
                    long id;
                    marcadores.Add("?");
                    // A piece that parses as a long is bound as that number, and any other piece
                    // is bound as its trimmed text. The cast to Object gives both branches of the
                    // conditional one type. For "'3', '7'" the parameters become survey id, year,
                    // 3, 7.
                    parameters.Add(long.TryParse(valor, out id) ? (Object)id : valor);
                }
                // Two pieces yield ' AND CA.IDCATEGORIAANIMAL IN (?,?)'. String.Join puts commas
                // only between the marks.
                qryFiltros = " AND CA.IDCATEGORIAANIMAL IN (" + String.Join(",", marcadores.ToArray()) + ")";
            }

            // Same columns and joins as findDietasRebanhoLeiteiro, plus an inner join from the
            // herd's category to CONFREBANHOLEITEIRO with CONTROLECONSUMONECESSIDADE = 1. That
            // join drops the diets of categories without the flag. The year condition makes this
            // query take two leading placeholders instead of one.
            String qry = @"SELECT DRL.IDDIETAREBANHOLEITEIRO AS IDDIETAREBANHOLEITEIRO, 
                                  DRL.IDREBANHOLEITEIRO AS IDREBANHOLEITEIRO, 
                                  CA.DESCRICAO AS DESCRICAO_REBANHOLEITEIRO,
                                  
                                  DRL.IDREBANHOLACTANTES AS IDREBANHOLACTANTES,
                                  RLA.DESCRICAO AS DESCRICAO_REBANHOLACTANTES,
                                  
                                  DRL.IDANIMALREBANHOLEITEIRO AS IDANIMALREBANHOLEITEIRO, 
                                  ARL.DESCRICAO AS DESCRICAO_ANIMALREBANHOLEITEIRO,

                                  DRL.IDPRODUTORACAO AS IDPRODUTORACAO, 
                                  PR.DESCRICAO AS DESCRICAO_PRODUTORACAO, 
                                  DRL.CONSUMORACAO AS CONSUMORACAO, 
                                  CPR.MATERIASECA AS MATERIASECA_RACAO, 
                                  CPR.PROTEINABRUTA AS PROTEINABRUTA_RACAO, 
                                  CPR.NUTDIGTOTAIS AS NUTDIGTOTAIS_RACAO,

                                  DRL.IDPRODUTOSILAGEM AS IDPRODUTOSILAGEM, 
                                  PS.DESCRICAO AS DESCRICAO_PRODUTOSILAGEM, 
                                  DRL.CONSUMOSILAGEM AS CONSUMOSILAGEM, 
                                  CPS.MATERIASECA AS MATERIASECA_SILAGEM, 
                                  CPS.PROTEINABRUTA AS PROTEINABRUTA_SILAGEM, 
                                  CPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_SILAGEM, 


                                   DRL.IDPRODUTOFENO AS IDPRODUTOFENO, 
                                   PF.DESCRICAO AS DESCRICAO_PRODUTOFENO, 
                                   DRL.CONSUMOFENO AS CONSUMOFENO, 
                                   CPF.MATERIASECA AS MATERIASECA_FENO, 
                                   CPF.PROTEINABRUTA AS PROTEINABRUTA_FENO, 
                                   CPF.NUTDIGTOTAIS AS NUTDIGTOTAIS_FENO,


                                   DRL.IDPRODUTOPRESECADO AS IDPRODUTOPRESECADO, 
                                   PPS.DESCRICAO AS DESCRICAO_PRODUTOPRESECADO, 
                                   DRL.CONSUMOPRESECADO AS CONSUMOPRESECADO, 
                                   CPPS.MATERIASECA AS MATERIASECA_PRESECADO, 
                                   CPPS.PROTEINABRUTA AS PROTEINABRUTA_PRESECADO, 
                                   CPPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_PRESECADO,

                                  RLA.NUMEROANIMAIS AS PLANTEL_LACTANTES, 
                                  RL.NUMEROANIMAIS AS NUMEROANIMAIS_REBANHOLEITEIRO, 

                                  RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 

                                  DRL.ANO, 
                                  DRL.CONSUMORACAO_MES1, 
                                  DRL.CONSUMORACAO_MES2, 
                                  DRL.CONSUMORACAO_MES3, 
                                  DRL.CONSUMORACAO_MES4, 
                                  DRL.CONSUMORACAO_MES5, 
                                  DRL.CONSUMORACAO_MES6, 
                                  DRL.CONSUMORACAO_MES7, 
                                  DRL.CONSUMORACAO_MES8, 
                                  DRL.CONSUMORACAO_MES9, 
                                  DRL.CONSUMORACAO_MES10, 
                                  DRL.CONSUMORACAO_MES11, 
                                  DRL.CONSUMORACAO_MES12, 
                                  DRL.CONSUMOSILAGEM_MES1, 
                                  DRL.CONSUMOSILAGEM_MES2, 
                                  DRL.CONSUMOSILAGEM_MES3, 
                                  DRL.CONSUMOSILAGEM_MES4, 
                                  DRL.CONSUMOSILAGEM_MES5, 
                                  DRL.CONSUMOSILAGEM_MES6, 
                                  DRL.CONSUMOSILAGEM_MES7, 
                                  DRL.CONSUMOSILAGEM_MES8, 
                                  DRL.CONSUMOSILAGEM_MES9, 
                                  DRL.CONSUMOSILAGEM_MES10, 
                                  DRL.CONSUMOSILAGEM_MES11, 
                                  DRL.CONSUMOSILAGEM_MES12,


                                  DRL.CONSUMOFENO_MES1, 
                                  DRL.CONSUMOFENO_MES2, 
                                  DRL.CONSUMOFENO_MES3, 
                                  DRL.CONSUMOFENO_MES4, 
                                  DRL.CONSUMOFENO_MES5, 
                                  DRL.CONSUMOFENO_MES6, 
                                  DRL.CONSUMOFENO_MES7, 
                                  DRL.CONSUMOFENO_MES8, 
                                  DRL.CONSUMOFENO_MES9, 
                                  DRL.CONSUMOFENO_MES10, 
                                  DRL.CONSUMOFENO_MES11, 
                                  DRL.CONSUMOFENO_MES12,

                                  DRL.CONSUMOPRESECADO_MES1, 
                                  DRL.CONSUMOPRESECADO_MES2, 
                                  DRL.CONSUMOPRESECADO_MES3, 
                                  DRL.CONSUMOPRESECADO_MES4, 
                                  DRL.CONSUMOPRESECADO_MES5, 
                                  DRL.CONSUMOPRESECADO_MES6, 
                                  DRL.CONSUMOPRESECADO_MES7, 
                                  DRL.CONSUMOPRESECADO_MES8, 
                                  DRL.CONSUMOPRESECADO_MES9, 
                                  DRL.CONSUMOPRESECADO_MES10, 
                                  DRL.CONSUMOPRESECADO_MES11, 
                                  DRL.CONSUMOPRESECADO_MES12,

                                  DRL.DATACADASTRO AS DATACADASTRO
                             FROM DIETAREBANHOLEITEIRO DRL
                            INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
                            INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL
                            INNER JOIN CONFREBANHOLEITEIRO CRL ON CRL.IDCATEGORIAANIMAL = CA.IDCATEGORIAANIMAL
                                                              AND CRL.CONTROLECONSUMONECESSIDADE = 1
                             LEFT JOIN PRODUTO PS ON PS.IDPRODUTO = DRL.IDPRODUTOSILAGEM
                             LEFT JOIN COMPOSICAOPRODUTO CPS ON CPS.IDPRODUTO = PS.IDPRODUTO
                             LEFT JOIN PRODUTO PR ON PR.IDPRODUTO = DRL.IDPRODUTORACAO
                             LEFT JOIN COMPOSICAOPRODUTO CPR ON CPR.IDPRODUTO = PR.IDPRODUTO

                             LEFT JOIN PRODUTO PF ON PF.IDPRODUTO = DRL.IDPRODUTOFENO
                             LEFT JOIN COMPOSICAOPRODUTO CPF ON CPF.IDPRODUTO = PF.IDPRODUTO

                             LEFT JOIN PRODUTO PPS ON PPS.IDPRODUTO = DRL.IDPRODUTOPRESECADO
                             LEFT JOIN COMPOSICAOPRODUTO CPPS ON CPPS.IDPRODUTO = PPS.IDPRODUTO

                             LEFT JOIN REBANHOLACTANTES RLA ON RLA.IDREBANHOLACTANTES = DRL.IDREBANHOLACTANTES
                             LEFT JOIN ANIMALREBANHOLEITEIRO ARL ON ARL.IDANIMALREBANHOLEITEIRO = DRL.IDANIMALREBANHOLEITEIRO
                            WHERE RL.IDVISTORIAREBANHOLEITEIRO = ? 
                              AND DRL.ANO = ?";

            // The filter goes after the year condition, which keeps the category values behind the
            // survey id and year in the parameter array.
            if(!String.IsNullOrEmpty(qryFiltros))
            {
                qry += qryFiltros;
            }
            // An empty string is passed where findDietasRebanhoLeiteiro passes its ORDER BY text,
            // so this query carries no ordering and the summary follows whatever order the
            // database returns.
            return Select<DietaRebanhoLeiteiro>(qry, parameters.ToArray(), "");
        }

        /// <summary>
        /// Builds a new twelve-entry list for one diet, January to December, with mes 1 to 12 and
        /// Portuguese short month names. Each of the four consumption fields is the diet's amount
        /// for that month, with null read as 0, times multiplicador. All four feeds are scaled by
        /// the same multiplicador. With multiplicador 3.5 and ConsumoSilagem_MES1 = 20, January's
        /// consumoSilagem is 70, and a null ConsumoFeno_MES1 gives 0.
        /// </summary>
        private List<ConsumoMes> populaConsumoMes(DietaRebanhoLeiteiro obj, decimal multiplicador)
        {

            // A new list is made on every call, so each summary entry owns its own ConsumoMes
            // objects. Later additions to one entry therefore never touch another entry.
            List<ConsumoMes> meses = new List<ConsumoMes>();
            // Entries are added in month order, so a month's position in the list is mes - 1. The
            // accumulating overload still finds months by their mes value, not by position.
            meses.Add(new ConsumoMes()
                                        {
                                            mes_descricao = "Jan",
                                            mes = 1M,
                                            consumoRacao = (obj.ConsumoRacao_MES1 ?? ((Decimal)0)) * multiplicador,
                                            consumoSilagem = (obj.ConsumoSilagem_MES1 ?? ((Decimal)0)) * multiplicador,
                                            consumoFeno = (obj.ConsumoFeno_MES1 ?? ((Decimal)0)) * multiplicador,
                                            consumoPreSecado = (obj.ConsumoPreSecado_MES1 ?? ((Decimal)0)) * multiplicador
                                        });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Fev",
                mes = 2M,
                consumoRacao = (obj.ConsumoRacao_MES2 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES2 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES2 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES2 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Mar",
                mes = 3M,
                consumoRacao = (obj.ConsumoRacao_MES3 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES3 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES3 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES3 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Abr",
                mes = 4M,
                consumoRacao = (obj.ConsumoRacao_MES4 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES4 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES4 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES4 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Mai",
                mes = 5M,
                consumoRacao = (obj.ConsumoRacao_MES5 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES5 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES5 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES5 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Jun",
                mes = 6M,
                consumoRacao = (obj.ConsumoRacao_MES6 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES6 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES6 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES6 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Jul",
                mes = 7M,
                consumoRacao = (obj.ConsumoRacao_MES7 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES7 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES7 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES7 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Ago",
                mes = 8M,
                consumoRacao = (obj.ConsumoRacao_MES8 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES8 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES8 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES8 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Set",
                mes = 9M,
                consumoRacao = (obj.ConsumoRacao_MES9 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES9 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES9 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES9 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Out",
                mes = 10M,
                consumoRacao = (obj.ConsumoRacao_MES10 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES10 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES10 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES10 ?? ((Decimal)0)) * multiplicador
            });

            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Nov",
                mes = 11M,
                consumoRacao = (obj.ConsumoRacao_MES11 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES11 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES11 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES11 ?? ((Decimal)0)) * multiplicador
            });

            // December completes the set. With all twelve months present, every First lookup in
            // the accumulating overload finds its entry.
            meses.Add(new ConsumoMes()
            {
                mes_descricao = "Dez",
                mes = 12M,
                consumoRacao = (obj.ConsumoRacao_MES12 ?? ((Decimal)0)) * multiplicador,
                consumoSilagem = (obj.ConsumoSilagem_MES12 ?? ((Decimal)0)) * multiplicador,
                consumoFeno = (obj.ConsumoFeno_MES12 ?? ((Decimal)0)) * multiplicador,
                consumoPreSecado = (obj.ConsumoPreSecado_MES12 ?? ((Decimal)0)) * multiplicador
            });

            // Always twelve entries. When every monthly value is null, all amounts in the list are
            // 0.
            return meses;
        }
         
        /// <summary>
        /// Adds one more diet's monthly amounts, in place, into an existing twelve-month list and
        /// returns that same list. A product summary gathers months this way: the first diet for
        /// the product builds the list with the other overload, and each later diet for the same
        /// product adds to it. Scaling works as in the building overload, with one multiplicador
        /// for all four feeds.
        /// </summary>
        private List<ConsumoMes> populaConsumoMes(DietaRebanhoLeiteiro dieta, decimal multiplicador, List<ConsumoMes> list)
        {
            // A null list yields null and nothing is added. No new list is created here.
            if (list == null)
                return null;

            // LINQ's First throws InvalidOperationException when no entry has the month, so the
            // list must hold all twelve months, as the building overload provides. Months are
            // matched by the decimal values 1M to 12M.
            ConsumoMes Jan = list.First(x => x.mes == 1M);
            // The parentheses apply the multiplier to the whole ?? expression. A null month adds
            // zero to the running total.
            Jan.consumoRacao = Jan.consumoRacao + ((dieta.ConsumoRacao_MES1 ?? ((Decimal)0)) * multiplicador);
            // If January silage already stands at 70 and another diet has ConsumoSilagem_MES1 = 10
            // with multiplicador 2, the total becomes 90.
            Jan.consumoSilagem = Jan.consumoSilagem + ((dieta.ConsumoSilagem_MES1 ?? ((Decimal)0)) * multiplicador);
            Jan.consumoFeno = Jan.consumoFeno + ((dieta.ConsumoFeno_MES1 ?? ((Decimal)0)) * multiplicador);
            Jan.consumoPreSecado = Jan.consumoPreSecado + ((dieta.ConsumoPreSecado_MES1 ?? ((Decimal)0)) * multiplicador);


            // Every later month repeats the same steps. Each finds its entry by mes and adds the
            // four scaled amounts to the running totals.
            ConsumoMes Fev = list.First(x => x.mes == 2M);
            Fev.consumoRacao = Fev.consumoRacao + ((dieta.ConsumoRacao_MES2 ?? ((Decimal)0)) * multiplicador);
            Fev.consumoSilagem = Fev.consumoSilagem + ((dieta.ConsumoSilagem_MES2 ?? ((Decimal)0)) * multiplicador);
            Fev.consumoFeno = Fev.consumoFeno + ((dieta.ConsumoFeno_MES2 ?? ((Decimal)0)) * multiplicador);
            Fev.consumoPreSecado = Fev.consumoPreSecado + ((dieta.ConsumoPreSecado_MES2 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Mar = list.First(x => x.mes == 3M);
            Mar.consumoRacao = Mar.consumoRacao + ((dieta.ConsumoRacao_MES3 ?? ((Decimal)0)) * multiplicador);
            Mar.consumoSilagem = Mar.consumoSilagem + ((dieta.ConsumoSilagem_MES3 ?? ((Decimal)0)) * multiplicador);
            Mar.consumoFeno = Mar.consumoFeno + ((dieta.ConsumoFeno_MES3 ?? ((Decimal)0)) * multiplicador);
            Mar.consumoPreSecado = Mar.consumoPreSecado + ((dieta.ConsumoPreSecado_MES3 ?? ((Decimal)0)) * multiplicador);

            ConsumoMes Abr = list.First(x => x.mes == 4M);
            Abr.consumoRacao = Abr.consumoRacao + ((dieta.ConsumoRacao_MES4 ?? ((Decimal)0)) * multiplicador);
            Abr.consumoSilagem = Abr.consumoSilagem + ((dieta.ConsumoSilagem_MES4 ?? ((Decimal)0)) * multiplicador);
            Abr.consumoFeno = Abr.consumoFeno + ((dieta.ConsumoFeno_MES4 ?? ((Decimal)0)) * multiplicador);
            Abr.consumoPreSecado = Abr.consumoPreSecado + ((dieta.ConsumoPreSecado_MES4 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Mai = list.First(x => x.mes == 5M);
            Mai.consumoRacao = Mai.consumoRacao + ((dieta.ConsumoRacao_MES5 ?? ((Decimal)0)) * multiplicador);
            Mai.consumoSilagem = Mai.consumoSilagem + ((dieta.ConsumoSilagem_MES5 ?? ((Decimal)0)) * multiplicador);
            Mai.consumoFeno = Mai.consumoFeno + ((dieta.ConsumoFeno_MES5 ?? ((Decimal)0)) * multiplicador);
            Mai.consumoPreSecado = Mai.consumoPreSecado + ((dieta.ConsumoPreSecado_MES5 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Jun = list.First(x => x.mes == 6M);
            Jun.consumoRacao = Jun.consumoRacao + ((dieta.ConsumoRacao_MES6 ?? ((Decimal)0)) * multiplicador);
            Jun.consumoSilagem = Jun.consumoSilagem + ((dieta.ConsumoSilagem_MES6 ?? ((Decimal)0)) * multiplicador);
            Jun.consumoFeno = Jun.consumoFeno + ((dieta.ConsumoFeno_MES6 ?? ((Decimal)0)) * multiplicador);
            Jun.consumoPreSecado = Jun.consumoPreSecado + ((dieta.ConsumoPreSecado_MES6 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Jul = list.First(x => x.mes == 7M);
            Jul.consumoRacao = Jul.consumoRacao + ((dieta.ConsumoRacao_MES7 ?? ((Decimal)0)) * multiplicador);
            Jul.consumoSilagem = Jul.consumoSilagem + ((dieta.ConsumoSilagem_MES7 ?? ((Decimal)0)) * multiplicador);
            Jul.consumoFeno = Jul.consumoFeno + ((dieta.ConsumoFeno_MES7 ?? ((Decimal)0)) * multiplicador);
            Jul.consumoPreSecado = Jul.consumoPreSecado + ((dieta.ConsumoPreSecado_MES7 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Ago = list.First(x => x.mes == 8M);
            Ago.consumoRacao = Ago.consumoRacao + ((dieta.ConsumoRacao_MES8 ?? ((Decimal)0)) * multiplicador);
            Ago.consumoSilagem = Ago.consumoSilagem + ((dieta.ConsumoSilagem_MES8 ?? ((Decimal)0)) * multiplicador);
            Ago.consumoFeno = Ago.consumoFeno + ((dieta.ConsumoFeno_MES8 ?? ((Decimal)0)) * multiplicador);
            Ago.consumoPreSecado = Ago.consumoPreSecado + ((dieta.ConsumoPreSecado_MES8 ?? ((Decimal)0)) * multiplicador);

            ConsumoMes Set = list.First(x => x.mes == 9M);
            Set.consumoRacao = Set.consumoRacao + ((dieta.ConsumoRacao_MES9 ?? ((Decimal)0)) * multiplicador);
            Set.consumoSilagem = Set.consumoSilagem + ((dieta.ConsumoSilagem_MES9 ?? ((Decimal)0)) * multiplicador);
            Set.consumoFeno = Set.consumoFeno + ((dieta.ConsumoFeno_MES9 ?? ((Decimal)0)) * multiplicador);
            Set.consumoPreSecado = Set.consumoPreSecado + ((dieta.ConsumoPreSecado_MES9 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Out = list.First(x => x.mes == 10M);
            Out.consumoRacao = Out.consumoRacao + ((dieta.ConsumoRacao_MES10 ?? ((Decimal)0)) * multiplicador);
            Out.consumoSilagem = Out.consumoSilagem + ((dieta.ConsumoSilagem_MES10 ?? ((Decimal)0)) * multiplicador);
            Out.consumoFeno = Out.consumoFeno + ((dieta.ConsumoFeno_MES10 ?? ((Decimal)0)) * multiplicador);
            Out.consumoPreSecado = Out.consumoPreSecado + ((dieta.ConsumoPreSecado_MES10 ?? ((Decimal)0)) * multiplicador);


            ConsumoMes Nov = list.First(x => x.mes == 11M);
            Nov.consumoRacao = Nov.consumoRacao + ((dieta.ConsumoRacao_MES11 ?? ((Decimal)0)) * multiplicador);
            Nov.consumoSilagem = Nov.consumoSilagem + ((dieta.ConsumoSilagem_MES11 ?? ((Decimal)0)) * multiplicador);
            Nov.consumoFeno = Nov.consumoFeno + ((dieta.ConsumoFeno_MES11 ?? ((Decimal)0)) * multiplicador);
            Nov.consumoPreSecado = Nov.consumoPreSecado + ((dieta.ConsumoPreSecado_MES11 ?? ((Decimal)0)) * multiplicador);

            // December is the last lookup. By this point all twelve entries of the shared list
            // have received this diet's share.
            ConsumoMes Dez = list.First(x => x.mes == 12M);
            Dez.consumoRacao = Dez.consumoRacao + ((dieta.ConsumoRacao_MES12 ?? ((Decimal)0)) * multiplicador);
            Dez.consumoSilagem = Dez.consumoSilagem + ((dieta.ConsumoSilagem_MES12 ?? ((Decimal)0)) * multiplicador);
            Dez.consumoFeno = Dez.consumoFeno + ((dieta.ConsumoFeno_MES12 ?? ((Decimal)0)) * multiplicador);
            Dez.consumoPreSecado = Dez.consumoPreSecado + ((dieta.ConsumoPreSecado_MES12 ?? ((Decimal)0)) * multiplicador);

            // Callers store the returned reference back into consumoMes. Because the list was
            // changed in place, that assignment leaves the same object there.
            return list;
        }

        /// <summary>
        /// Saves a diet and returns whether the database call reported a positive count. An
        /// IDDietaRebanhoLeiteiro of -1 marks a new record and leads to an INSERT, and any other id
        /// leads to an UPDATE of that row. On insert, the object's id is replaced with the newly
        /// issued one before any SQL runs. If that insert then returns false, the object still
        /// carries the new id, so a second Salvar call with it takes the update path.
        /// </summary>
        public Boolean Salvar(DietaRebanhoLeiteiro DietaRebanhoLeiteiro)
        {
            // Update is the default, and only the -1 sentinel switches the operation to insert.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Edicao;

            if (DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro == -1)
            {
                tipoOperacao = DCTipoOperacao.Insercao;
                // The new id is taken from DralaTra for the DIETAREBANHOLEITEIRO table and
                // written back onto the object. This happens before the parameters are built
                // because the id is the first insert value. The caller sees the new id after a
                // successful save.
                DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro = DralaTra.getInstance().getNextID("DIETAREBANHOLEITEIRO");
            }

            // Parameters are positional, so each Add must stay in the same order as the column
            // list or SET list of its statement. Adding a column means adding it at the matching
            // place in both the SQL and this list.
            List<Object> parameters = new List<Object>();
            switch (tipoOperacao) {
                case DCTipoOperacao.Insercao:
                    // Insert order: id, IDRebanhoLeiteiro, IDAnimalRebanhoLeiteiro,
                    // IDRebanhoLactantes, DataCadastro, ConsumoRacao, ConsumoSilagem, Ano, then
                    // the product ids with hay and PreSecado amounts interleaved exactly as in the
                    // column list. After these come 48 monthly values. That is 14 + 48 = 62 values
                    // for the 62 listed columns.
                    parameters.Add(DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);
                    parameters.Add(DietaRebanhoLeiteiro.IDRebanhoLeiteiro);
                    // The animal and lactating-group ids are written as the object holds them. The
                    // summary code treats a diet with neither set as a herd-wide diet.
                    parameters.Add(DietaRebanhoLeiteiro.IDAnimalRebanhoLeiteiro);
                    parameters.Add(DietaRebanhoLeiteiro.IDRebanhoLactantes);
                    // DataCadastro is taken from the object unchanged, and no date is generated
                    // here. The find methods order by this column, newest first within a year.
                    parameters.Add(DietaRebanhoLeiteiro.DataCadastro);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem);
                    // ANO is written only on insert. The UPDATE below leaves ANO, the herd, animal
                    // and lactating-group ids and DataCadastro unchanged, so these fields cannot
                    // be changed through Salvar after the row exists.
                    parameters.Add(DietaRebanhoLeiteiro.Ano);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoRacao);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoSilagem);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoFeno);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoPreSecado);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado);

                    // Monthly values follow in blocks of twelve, January to December, in the feed
                    // order of the column list: ration, silage, hay, PreSecado.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES12);
                    // The silage block starts right after the twelfth ration month, matching
                    // CONSUMOSILAGEM_MES1 in the column list.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES12);

                    // The hay block is third, matching CONSUMOFENO_MES1 onward.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES12);

                    // The PreSecado block closes the list, matching the last twelve columns of the
                    // INSERT.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES12);

                    // Returns true when Insert reports a positive count. The parameter array is
                    // bound to the VALUES placeholders by position, so its order must match the
                    // column list above.
                    return Insert(@"INSERT 
                                      INTO DIETAREBANHOLEITEIRO (IDDIETAREBANHOLEITEIRO, 
                                                                 IDREBANHOLEITEIRO, 
                                                                 IDANIMALREBANHOLEITEIRO, 
                                                                 IDREBANHOLACTANTES, 
                                                                 DATACADASTRO,
                                                                 CONSUMORACAO, 
                                                                 CONSUMOSILAGEM, 
                                                                 ANO, 
                                                                 IDPRODUTORACAO, 
                                                                 IDPRODUTOSILAGEM, 
                                                                 IDPRODUTOFENO, 
                                                                 CONSUMOFENO, 
                                                                 IDPRODUTOPRESECADO, 
                                                                 CONSUMOPRESECADO, 
                                                                 CONSUMORACAO_MES1, 
                                                                 CONSUMORACAO_MES2, 
                                                                 CONSUMORACAO_MES3, 
                                                                 CONSUMORACAO_MES4, 
                                                                 CONSUMORACAO_MES5, 
                                                                 CONSUMORACAO_MES6, 
                                                                 CONSUMORACAO_MES7, 
                                                                 CONSUMORACAO_MES8, 
                                                                 CONSUMORACAO_MES9, 
                                                                 CONSUMORACAO_MES10, 
                                                                 CONSUMORACAO_MES11, 
                                                                 CONSUMORACAO_MES12, 

                                                                 CONSUMOSILAGEM_MES1, 
                                                                 CONSUMOSILAGEM_MES2, 
                                                                 CONSUMOSILAGEM_MES3, 
                                                                 CONSUMOSILAGEM_MES4, 
                                                                 CONSUMOSILAGEM_MES5, 
                                                                 CONSUMOSILAGEM_MES6, 
                                                                 CONSUMOSILAGEM_MES7, 
                                                                 CONSUMOSILAGEM_MES8, 
                                                                 CONSUMOSILAGEM_MES9, 
                                                                 CONSUMOSILAGEM_MES10, 
                                                                 CONSUMOSILAGEM_MES11, 
                                                                 CONSUMOSILAGEM_MES12,

                                                                 CONSUMOFENO_MES1, 
                                                                 CONSUMOFENO_MES2, 
                                                                 CONSUMOFENO_MES3, 
                                                                 CONSUMOFENO_MES4, 
                                                                 CONSUMOFENO_MES5, 
                                                                 CONSUMOFENO_MES6, 
                                                                 CONSUMOFENO_MES7, 
                                                                 CONSUMOFENO_MES8, 
                                                                 CONSUMOFENO_MES9, 
                                                                 CONSUMOFENO_MES10, 
                                                                 CONSUMOFENO_MES11, 
                                                                 CONSUMOFENO_MES12, 

                                                                 CONSUMOPRESECADO_MES1, 
                                                                 CONSUMOPRESECADO_MES2, 
                                                                 CONSUMOPRESECADO_MES3, 
                                                                 CONSUMOPRESECADO_MES4, 
                                                                 CONSUMOPRESECADO_MES5, 
                                                                 CONSUMOPRESECADO_MES6, 
                                                                 CONSUMOPRESECADO_MES7, 
                                                                 CONSUMOPRESECADO_MES8, 
                                                                 CONSUMOPRESECADO_MES9, 
                                                                 CONSUMOPRESECADO_MES10, 
                                                                 CONSUMOPRESECADO_MES11, 
                                                                 CONSUMOPRESECADO_MES12) 
                                    VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                                    parameters.ToArray(), 
                                    true,
                                    true
                                    ) > 0;
                // Update path. The object's own id selects the row to change.
                case DCTipoOperacao.Edicao:
                    // Update order: ConsumoRacao, ConsumoSilagem, IDProdutoRacao,
                    // IDProdutoSilagem, IDProdutoFeno, ConsumoFeno, IDProdutoPreSecado,
                    // ConsumoPreSecado, then the same 48 monthly values, and last the diet id.
                    // That is 8 + 48 + 1 = 57 values.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoRacao);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoSilagem);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoFeno);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno);
                    parameters.Add(DietaRebanhoLeiteiro.IDProdutoPreSecado);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado);

                    // Monthly blocks follow the same ration, silage, hay, PreSecado order as the
                    // SET list.
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoRacao_MES12);

                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoSilagem_MES12);

                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoFeno_MES12);

                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES1);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES2);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES3);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES4);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES5);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES6);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES7);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES8);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES9);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES10);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES11);
                    parameters.Add(DietaRebanhoLeiteiro.ConsumoPreSecado_MES12);

                    // The id goes last because its placeholder in the WHERE clause comes after
                    // every SET placeholder.
                    parameters.Add(DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro);

                    // Returns true when Execute reports a positive count for the UPDATE.
                    return Execute(@"UPDATE DIETAREBANHOLEITEIRO 
                                        SET CONSUMORACAO = ?, 
                                            CONSUMOSILAGEM = ?, 
                                            IDPRODUTORACAO = ?, 
                                            IDPRODUTOSILAGEM = ?,

                                            IDPRODUTOFENO = ?,
                                            CONSUMOFENO = ?,

                                            IDPRODUTOPRESECADO = ?,
                                            CONSUMOPRESECADO = ?,

                                            CONSUMORACAO_MES1 = ?, 
                                            CONSUMORACAO_MES2 = ?, 
                                            CONSUMORACAO_MES3 = ?, 
                                            CONSUMORACAO_MES4 = ?, 
                                            CONSUMORACAO_MES5 = ?, 
                                            CONSUMORACAO_MES6 = ?, 
                                            CONSUMORACAO_MES7 = ?, 
                                            CONSUMORACAO_MES8 = ?, 
                                            CONSUMORACAO_MES9 = ?, 
                                            CONSUMORACAO_MES10 = ?, 
                                            CONSUMORACAO_MES11 = ?, 
                                            CONSUMORACAO_MES12 = ?, 

                                            CONSUMOSILAGEM_MES1 = ?, 
                                            CONSUMOSILAGEM_MES2 = ?, 
                                            CONSUMOSILAGEM_MES3 = ?, 
                                            CONSUMOSILAGEM_MES4 = ?, 
                                            CONSUMOSILAGEM_MES5 = ?, 
                                            CONSUMOSILAGEM_MES6 = ?, 
                                            CONSUMOSILAGEM_MES7 = ?, 
                                            CONSUMOSILAGEM_MES8 = ?, 
                                            CONSUMOSILAGEM_MES9 = ?,
                                            CONSUMOSILAGEM_MES10 = ?, 
                                            CONSUMOSILAGEM_MES11 = ?, 
                                            CONSUMOSILAGEM_MES12 = ?,

                                            CONSUMOFENO_MES1 = ?, 
                                            CONSUMOFENO_MES2 = ?, 
                                            CONSUMOFENO_MES3 = ?, 
                                            CONSUMOFENO_MES4 = ?, 
                                            CONSUMOFENO_MES5 = ?, 
                                            CONSUMOFENO_MES6 = ?, 
                                            CONSUMOFENO_MES7 = ?, 
                                            CONSUMOFENO_MES8 = ?, 
                                            CONSUMOFENO_MES9 = ?,
                                            CONSUMOFENO_MES10 = ?, 
                                            CONSUMOFENO_MES11 = ?, 
                                            CONSUMOFENO_MES12 = ?,

                                            CONSUMOPRESECADO_MES1 = ?, 
                                            CONSUMOPRESECADO_MES2 = ?, 
                                            CONSUMOPRESECADO_MES3 = ?, 
                                            CONSUMOPRESECADO_MES4 = ?, 
                                            CONSUMOPRESECADO_MES5 = ?, 
                                            CONSUMOPRESECADO_MES6 = ?, 
                                            CONSUMOPRESECADO_MES7 = ?, 
                                            CONSUMOPRESECADO_MES8 = ?, 
                                            CONSUMOPRESECADO_MES9 = ?,
                                            CONSUMOPRESECADO_MES10 = ?, 
                                            CONSUMOPRESECADO_MES11 = ?, 
                                            CONSUMOPRESECADO_MES12 = ?

                                      WHERE IDDIETAREBANHOLEITEIRO = ?",
                                    parameters.ToArray(),
                                    true
                                    ) > 0;
            }

            return false;
        }

        /// <summary>
        /// Removes the diet through the inherited Delete with the table name and id. The value of
        /// the Delete call is not inspected, so this returns true whenever Delete returns without
        /// throwing.
        /// </summary>
        public Boolean Excluir(long IDDietaRebanhoLeiteiro)
        {
            Delete("DIETAREBANHOLEITEIRO", IDDietaRebanhoLeiteiro, true);
            return true;
        }

        /// <summary>
        /// Required by IRepository&lt;DietaRebanhoLeiteiro&gt;. Listing every diet is not offered
        /// and this throws NotSupportedException, so use the survey-based find methods instead.
        /// </summary>
        public List<DietaRebanhoLeiteiro> Select()
        {
            throw new NotSupportedException();
        }

        
        /// <summary>
        /// Loads one diet by primary key, with the same joined columns as the find methods.
        /// FirstOrDefault returns null when no row has that id. No survey, year or
        /// CONFREBANHOLEITEIRO restriction applies, but the inner joins still require the herd and
        /// its category to exist.
        /// </summary>
        public DietaRebanhoLeiteiro GetPorID(long IDDietaRebanhoLeiteiro)
        {
            return Select<DietaRebanhoLeiteiro>(
             @"SELECT DRL.IDDIETAREBANHOLEITEIRO AS IDDIETAREBANHOLEITEIRO, 
                                                         DRL.IDREBANHOLEITEIRO AS IDREBANHOLEITEIRO, 
                                                         CA.DESCRICAO AS DESCRICAO_REBANHOLEITEIRO,
                                                         
                                                         DRL.IDREBANHOLACTANTES AS IDREBANHOLACTANTES,
                                                         RLA.DESCRICAO AS DESCRICAO_REBANHOLACTANTES,
                                                         
                                                         DRL.IDANIMALREBANHOLEITEIRO AS IDANIMALREBANHOLEITEIRO, 
                                                         ARL.DESCRICAO AS DESCRICAO_ANIMALREBANHOLEITEIRO,

                                                         DRL.IDPRODUTORACAO AS IDPRODUTORACAO, 
                                                         PR.DESCRICAO AS DESCRICAO_PRODUTORACAO, 
                                                         DRL.CONSUMORACAO AS CONSUMORACAO, 
                                                         CPR.MATERIASECA AS MATERIASECA_RACAO, 
                                                         CPR.PROTEINABRUTA AS PROTEINABRUTA_RACAO, 
                                                         CPR.NUTDIGTOTAIS AS NUTDIGTOTAIS_RACAO,

                                                         DRL.IDPRODUTOFENO AS IDPRODUTOFENO, 
                                                         PF.DESCRICAO AS DESCRICAO_PRODUTOFENO, 
                                                         DRL.CONSUMOFENO AS CONSUMOFENO, 
                                                         CPF.MATERIASECA AS MATERIASECA_FENO, 
                                                         CPF.PROTEINABRUTA AS PROTEINABRUTA_FENO, 
                                                         CPF.NUTDIGTOTAIS AS NUTDIGTOTAIS_FENO,

                                                         DRL.IDPRODUTOPRESECADO AS IDPRODUTOPRESECADO, 
                                                         PPS.DESCRICAO AS DESCRICAO_PRODUTOPRESECADO, 
                                                         DRL.CONSUMOPRESECADO AS CONSUMOPRESECADO, 
                                                         CPPS.MATERIASECA AS MATERIASECA_PRESECADO, 
                                                         CPPS.PROTEINABRUTA AS PROTEINABRUTA_PRESECADO, 
                                                         CPPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_PRESECADO,

                                                         DRL.IDPRODUTOSILAGEM AS IDPRODUTOSILAGEM, 
                                                         PS.DESCRICAO AS DESCRICAO_PRODUTOSILAGEM, 
                                                         DRL.CONSUMOSILAGEM AS CONSUMOSILAGEM, 
                                                         CPS.MATERIASECA AS MATERIASECA_SILAGEM, 
                                                         CPS.PROTEINABRUTA AS PROTEINABRUTA_SILAGEM, 
                                                         CPS.NUTDIGTOTAIS AS NUTDIGTOTAIS_SILAGEM, 

                                                         RLA.NUMEROANIMAIS AS PLANTEL_LACTANTES, 
                                                         RL.NUMEROANIMAIS AS NUMEROANIMAIS_REBANHOLEITEIRO, 

                                                         RL.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 

                                                         DRL.ANO, 
                                                         DRL.CONSUMORACAO_MES1, 
                                                         DRL.CONSUMORACAO_MES2, 
                                                         DRL.CONSUMORACAO_MES3, 
                                                         DRL.CONSUMORACAO_MES4, 
                                                         DRL.CONSUMORACAO_MES5, 
                                                         DRL.CONSUMORACAO_MES6, 
                                                         DRL.CONSUMORACAO_MES7, 
                                                         DRL.CONSUMORACAO_MES8, 
                                                         DRL.CONSUMORACAO_MES9, 
                                                         DRL.CONSUMORACAO_MES10, 
                                                         DRL.CONSUMORACAO_MES11, 
                                                         DRL.CONSUMORACAO_MES12, 

                                                         DRL.CONSUMOSILAGEM_MES1, 
                                                         DRL.CONSUMOSILAGEM_MES2, 
                                                         DRL.CONSUMOSILAGEM_MES3, 
                                                         DRL.CONSUMOSILAGEM_MES4, 
                                                         DRL.CONSUMOSILAGEM_MES5, 
                                                         DRL.CONSUMOSILAGEM_MES6, 
                                                         DRL.CONSUMOSILAGEM_MES7, 
                                                         DRL.CONSUMOSILAGEM_MES8, 
                                                         DRL.CONSUMOSILAGEM_MES9, 
                                                         DRL.CONSUMOSILAGEM_MES10, 
                                                         DRL.CONSUMOSILAGEM_MES11, 
                                                         DRL.CONSUMOSILAGEM_MES12,

                                                         DRL.CONSUMOFENO_MES1, 
                                                         DRL.CONSUMOFENO_MES2, 
                                                         DRL.CONSUMOFENO_MES3, 
                                                         DRL.CONSUMOFENO_MES4, 
                                                         DRL.CONSUMOFENO_MES5, 
                                                         DRL.CONSUMOFENO_MES6, 
                                                         DRL.CONSUMOFENO_MES7, 
                                                         DRL.CONSUMOFENO_MES8, 
                                                         DRL.CONSUMOFENO_MES9, 
                                                         DRL.CONSUMOFENO_MES10, 
                                                         DRL.CONSUMOFENO_MES11, 
                                                         DRL.CONSUMOFENO_MES12,

                                                         DRL.CONSUMOPRESECADO_MES1, 
                                                         DRL.CONSUMOPRESECADO_MES2, 
                                                         DRL.CONSUMOPRESECADO_MES3, 
                                                         DRL.CONSUMOPRESECADO_MES4, 
                                                         DRL.CONSUMOPRESECADO_MES5, 
                                                         DRL.CONSUMOPRESECADO_MES6, 
                                                         DRL.CONSUMOPRESECADO_MES7, 
                                                         DRL.CONSUMOPRESECADO_MES8, 
                                                         DRL.CONSUMOPRESECADO_MES9, 
                                                         DRL.CONSUMOPRESECADO_MES10, 
                                                         DRL.CONSUMOPRESECADO_MES11, 
                                                         DRL.CONSUMOPRESECADO_MES12,

                                                         DRL.DATACADASTRO AS DATACADASTRO
                                                    FROM DIETAREBANHOLEITEIRO DRL
                                                   INNER JOIN REBANHOLEITEIRO RL ON RL.IDREBANHOLEITEIRO = DRL.IDREBANHOLEITEIRO
                                                   INNER JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = RL.IDCATEGORIAANIMAL
                                                    LEFT JOIN PRODUTO PS ON PS.IDPRODUTO = DRL.IDPRODUTOSILAGEM
                                                    LEFT JOIN COMPOSICAOPRODUTO CPS ON CPS.IDPRODUTO = PS.IDPRODUTO
                                                    LEFT JOIN PRODUTO PR ON PR.IDPRODUTO = DRL.IDPRODUTORACAO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPR ON CPR.IDPRODUTO = PR.IDPRODUTO

                                                    LEFT JOIN PRODUTO PF ON PF.IDPRODUTO = DRL.IDPRODUTOFENO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPF ON CPF.IDPRODUTO = PF.IDPRODUTO

                                                    LEFT JOIN PRODUTO PPS ON PPS.IDPRODUTO = DRL.IDPRODUTOPRESECADO
                                                    LEFT JOIN COMPOSICAOPRODUTO CPPS ON CPPS.IDPRODUTO = PPS.IDPRODUTO

                                                    LEFT JOIN REBANHOLACTANTES RLA ON RLA.IDREBANHOLACTANTES = DRL.IDREBANHOLACTANTES
                                                    LEFT JOIN ANIMALREBANHOLEITEIRO ARL ON ARL.IDANIMALREBANHOLEITEIRO = DRL.IDANIMALREBANHOLEITEIRO
                                                   WHERE DRL.IDDIETAREBANHOLEITEIRO = ?"

                                                , IDDietaRebanhoLeiteiro
                                                ,"")
                         .FirstOrDefault();
        }

        /// <summary>
        /// Returns the id of a diet recorded for the given lactating group, or null when there is
        /// none, because ?. turns an empty result into null. Only the id column is selected, so
        /// every other property of the loaded object stays unset. With several matching diets, the
        /// id returned is from the database's first row, since no order is given.
        /// </summary>
        public Nullable<long> GetIdDietaPorIdLactantes(long IdLactantes)
        {
            return Select<DietaRebanhoLeiteiro>(@"SELECT DRL.IDDIETAREBANHOLEITEIRO FROM DIETAREBANHOLEITEIRO AS DRL WHERE DRL.IDREBANHOLACTANTES = ? ", IdLactantes, "")
                            .FirstOrDefault()?.IDDietaRebanhoLeiteiro;
        }

        /// <summary>
        /// Same lookup as GetIdDietaPorIdLactantes, keyed by animal id instead of lactating group,
        /// with the same null result when no diet matches.
        /// </summary>
        public Nullable<long> GetIdDietaPorIdAnimalRebanhoLeiteiro(long IdAnimal)
        {
            return Select<DietaRebanhoLeiteiro>(@"SELECT DRL.IDDIETAREBANHOLEITEIRO FROM DIETAREBANHOLEITEIRO AS DRL WHERE DRL.IDANIMALREBANHOLEITEIRO = ? ", IdAnimal, "")
                            .FirstOrDefault()?.IDDietaRebanhoLeiteiro;
        }

        /// <summary>
        /// Condenses a survey's diets for one year into one entry per feed product, with total
        /// consumption, animal count and twelve monthly totals. Animals that have their own diet,
        /// as a lactating group or as an individual, are deducted from the herd-wide diet of the
        /// same herd. The rows come from findDietaRebanhoLeiteiro, so the category filter and the
        /// CONFREBANHOLEITEIRO flag apply here too.
        /// </summary>
        public List<ResumoProdutoDietaRebanhoLeiteiro> findResumoProdutoDietaRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro, Int32 Ano, String categoriaAnimal = "")
        {
            // An empty list leads to an empty summary, because both passes below then do nothing.
            List<DietaRebanhoLeiteiro> list = this.findDietaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro, Ano, categoriaAnimal);

            // Result entries are keyed by IDProduto alone, across all four feed kinds. A product
            // used as silage in one diet and as ration in another ends up in a single entry.
            List<ResumoProdutoDietaRebanhoLeiteiro> newList = new List<ResumoProdutoDietaRebanhoLeiteiro>();

            // Running total for the first pass. The second pass reassigns it for each diet from
            // cobertos.
            Decimal numeroAnimaisComplemento = 0;

            // animais and lactantes record the animal-herd and group-herd pairs already seen. A
            // pair that appears in several diets is therefore deducted only once.
            List<AnimalRebanhoLeiteiro> animais = new List<AnimalRebanhoLeiteiro>();
            List<RebanhoLactantes> lactantes = new List<RebanhoLactantes>();
            // cobertos holds one item per deducted pair: the diet itself for a lactating group, or
            // a placeholder carrying only IDRebanhoLeiteiro for an animal. The Sum in the second
            // pass reads the group size from the first kind and counts 1 for the second, because
            // the placeholder's IDRebanhoLactantes is null.
            List<DietaRebanhoLeiteiro> cobertos = new List<DietaRebanhoLeiteiro>();
            foreach (DietaRebanhoLeiteiro dieta in list)
            {
                // A diet with a new lactating group is recorded here and skips the animal check
                // through continue. If its group was already seen in this herd, control falls
                // through to the animal check, so a diet carrying both ids can still count its
                // animal.
                if (dieta.IDRebanhoLactantes != null && !lactantes.Any(x => x.IDRebanhoLactantes == dieta.IDRebanhoLactantes.Value && x.IDRebanhoLeiteiro == dieta.IDRebanhoLeiteiro))
                {
                    // Plantel_Lactantes comes from the LEFT JOIN to REBANHOLACTANTES, and .Value
                    // throws InvalidOperationException when that join found no row.
                    numeroAnimaisComplemento = numeroAnimaisComplemento + dieta.Plantel_Lactantes.Value;

                    lactantes.Add(new RebanhoLactantes()
                    {
                        IDRebanhoLactantes = dieta.IDRebanhoLactantes.Value,
                        IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro
                    });
                    // The diet object itself is kept so that the Sum in the second pass can read
                    // its Plantel_Lactantes.
                    cobertos.Add(dieta);
                    continue;
                }

                // An individual animal counts as one, once per herd, and only when the diet was
                // not already taken by the lactating-group branch.
                if (dieta.IDAnimalRebanhoLeiteiro != null && !animais.Any(x => x.IDAnimalRebanhoLeiteiro == dieta.IDAnimalRebanhoLeiteiro.Value && x.IDRebanhoLeiteiro == dieta.IDRebanhoLeiteiro))
                {
                    numeroAnimaisComplemento = numeroAnimaisComplemento + 1;

                    animais.Add(new AnimalRebanhoLeiteiro()
                    {
                        IDAnimalRebanhoLeiteiro = dieta.IDAnimalRebanhoLeiteiro.Value,
                        IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro
                    });
                    // Only the herd id matters on this placeholder. The Sum counts it as 1 because
                    // its IDRebanhoLactantes is null.
                    cobertos.Add(new DietaRebanhoLeiteiro() { IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro });
                    continue;
                }

            }

            // Second pass. Each diet adds to up to four product entries, one for each feed kind
            // whose product id and amount are both set. A product id with a null amount, or an
            // amount with no product id, adds nothing for that feed.
            foreach (DietaRebanhoLeiteiro dieta in list)
            {
                // Only animals covered within this diet's own herd are deducted.
                numeroAnimaisComplemento = cobertos.Where(x => x.IDRebanhoLeiteiro == dieta.IDRebanhoLeiteiro).Sum(x => x.IDRebanhoLactantes != null ? x.Plantel_Lactantes.Value : 1M);

                #region SILAGEM
                // Silage is handled first. A product first met as silage takes its entry's ids,
                // description and composition from this diet's silage fields.
                if(dieta.IDProdutoSilagem != null && dieta.ConsumoSilagem != null)
                {
                    //Número de Animais
                    Decimal recebe = 0;
                    // recebe is the number of animals the diet feeds: the group size for a
                    // lactating-group diet, 1 for an animal diet, and otherwise the herd's
                    // NUMEROANIMAIS. A lactating-group id takes precedence over an animal id.
                    if (dieta.IDRebanhoLactantes != null)
                        recebe = dieta.Plantel_Lactantes.Value;
                    else
                    {
                        if (dieta.IDAnimalRebanhoLeiteiro != null)
                            recebe = 1;
                        else
                            recebe = dieta.NumeroAnimais_RebanhoLeiteiro.Value;
                    }


                    // Only herd-wide diets are reduced, and the reduction uses the total gathered
                    // in the first pass for the diet's own herd. For example, a herd of
                    // 50 with a lactating group of 30 and two animal diets gives 30 + 2 = 32, so
                    // the herd-wide diet counts 50 - 32 = 18.
                    if (dieta.IDRebanhoLactantes == null && dieta.IDAnimalRebanhoLeiteiro == null && numeroAnimaisComplemento > 0)
                    {
                        // Only herd-wide diets reach this subtraction. The clamp at 0 keeps the
                        // result from going negative: a herd of 20 with 26 covered animals gives
                        // recebe 0 rather than -6.
                        recebe = recebe - numeroAnimaisComplemento;
                        if (recebe < 0)
                            recebe = 0;
                    }

                    
                    // An entry already made for this product, by an earlier diet or feed kind,
                    // takes this diet's share instead of a new entry being added.
                    if (newList.Any(x => x.IDProduto == dieta.IDProdutoSilagem))
                    {
                        ResumoProdutoDietaRebanhoLeiteiro resumo = newList.First(x => x.IDProduto == dieta.IDProdutoSilagem);
                        // Adds the per-animal amount times recebe, so 20 per animal for 14 animals
                        // adds 280.
                        resumo.Consumo += dieta.ConsumoSilagem.Value * recebe;
                        // The animal count adds up over every diet merged into the entry, whatever
                        // the feed kind that brought it.
                        resumo.NumeroAnimais_RebanhoLeiteiro += recebe;
                        // Monthly totals are scaled by recebe times the silage dry matter.
                        // MateriaSeca_Silagem.Value throws InvalidOperationException when the
                        // product has no COMPOSICAOPRODUTO row.
                        resumo.consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Silagem.Value, resumo.consumoMes);
                    }
                    else
                    {                        
                        // The new entry's ids, year, description and composition come from the
                        // first diet that uses the product. Later diets merged in change only
                        // Consumo, NumeroAnimais_RebanhoLeiteiro and consumoMes. Composition
                        // fields fall back to 0 with ??, but the monthly multiplier below reads
                        // MateriaSeca_Silagem.Value directly.
                        ResumoProdutoDietaRebanhoLeiteiro produto = new ResumoProdutoDietaRebanhoLeiteiro()
                        {
                            IDDietaRebanhoLeiteiro = dieta.IDDietaRebanhoLeiteiro,                            
                            IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro,
                            IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro,
                            IDAnimalRebanhoLeiteiro = dieta.IDAnimalRebanhoLeiteiro,
                            IDRebanhoLactantes = dieta.IDRebanhoLactantes,
                            Ano = dieta.Ano,
                            Consumo = dieta.ConsumoSilagem * recebe,
                            IDProduto = dieta.IDProdutoSilagem,
                            Descricao_Produto = dieta.Descricao_ProdutoSilagem,
                            MateriaSeca = dieta.MateriaSeca_Silagem ?? 0,
                            ProteinaBruta = dieta.ProteinaBruta_Silagem ?? 0,
                            NutDigTotais = dieta.NutDigTotais_Silagem ?? 0,
                            NumeroAnimais_RebanhoLeiteiro = recebe,
                            consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Silagem.Value)
                        };

                        newList.Add(produto);
                    }

                }
                #endregion

                #region RACAO
                // Ration repeats the silage steps with the ration amount, product and composition
                // fields.
                if (dieta.IDProdutoRacao != null && dieta.ConsumoRacao != null)
                {
                    //Número de Animais
                    Decimal recebe = 0;
                    if (dieta.IDRebanhoLactantes != null)
                        recebe = dieta.Plantel_Lactantes.Value;
                    else
                    {
                        if (dieta.IDAnimalRebanhoLeiteiro != null)
                            recebe = 1;
                        else
                            recebe = dieta.NumeroAnimais_RebanhoLeiteiro.Value;
                    }

                    // Same deduction as for silage, using the numeroAnimaisComplemento computed
                    // for this diet's herd at the top of the loop.
                    if (dieta.IDRebanhoLactantes == null && dieta.IDAnimalRebanhoLeiteiro == null && numeroAnimaisComplemento > 0)
                    {
                        recebe = recebe - numeroAnimaisComplemento;
                        if (recebe < 0)
                            recebe = 0;
                    }

                    // Because entries are keyed by product id only, a ration product already
                    // listed under silage is merged into that entry.
                    if (newList.Any(x => x.IDProduto == dieta.IDProdutoRacao))
                    {
                        ResumoProdutoDietaRebanhoLeiteiro resumo = newList.First(x => x.IDProduto == dieta.IDProdutoRacao);
                        // Adds ConsumoRacao times recebe. With 4 per animal for one animal, this
                        // adds 4.
                        resumo.Consumo += dieta.ConsumoRacao.Value * recebe;
                        resumo.NumeroAnimais_RebanhoLeiteiro += recebe;
                        // The monthly multiplier here is recebe times MateriaSeca_Racao, which
                        // must be non-null.
                        resumo.consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Racao.Value, resumo.consumoMes);
                    }
                    else
                    {

                        // New ration entry, created the first time this product id is met in any
                        // feed kind.
                        ResumoProdutoDietaRebanhoLeiteiro produto = new ResumoProdutoDietaRebanhoLeiteiro()
                        {
                            IDDietaRebanhoLeiteiro = dieta.IDDietaRebanhoLeiteiro,
                            IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro,
                            IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro,
                            IDAnimalRebanhoLeiteiro = dieta.IDAnimalRebanhoLeiteiro,
                            IDRebanhoLactantes = dieta.IDRebanhoLactantes,
                            Ano = dieta.Ano,
                            Consumo = dieta.ConsumoRacao * recebe,
                            IDProduto = dieta.IDProdutoRacao,
                            Descricao_Produto = dieta.Descricao_ProdutoRacao,
                            MateriaSeca = dieta.MateriaSeca_Racao ?? 0,
                            ProteinaBruta = dieta.ProteinaBruta_Racao ?? 0,
                            NutDigTotais = dieta.NutDigTotais_Racao ?? 0,
                            NumeroAnimais_RebanhoLeiteiro = recebe,
                            consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Racao.Value)
                        };

                        newList.Add(produto);

                    }
                }
                #endregion

                #region FENO
                // Hay repeats the same steps with the hay fields.
                if (dieta.IDProdutoFeno != null && dieta.ConsumoFeno != null)
                {
                    //Número de Animais
                    Decimal recebe = 0;
                    if (dieta.IDRebanhoLactantes != null)
                        recebe = dieta.Plantel_Lactantes.Value;
                    else
                    {
                        if (dieta.IDAnimalRebanhoLeiteiro != null)
                            recebe = 1;
                        else
                            recebe = dieta.NumeroAnimais_RebanhoLeiteiro.Value;
                    }

                    // Same deduction and clamp as in the silage block.
                    if (dieta.IDRebanhoLactantes == null && dieta.IDAnimalRebanhoLeiteiro == null && numeroAnimaisComplemento > 0)
                    {
                        recebe = recebe - numeroAnimaisComplemento;
                        if (recebe < 0)
                            recebe = 0;
                    }

                    if (newList.Any(x => x.IDProduto == dieta.IDProdutoFeno))
                    {
                        ResumoProdutoDietaRebanhoLeiteiro resumo = newList.First(x => x.IDProduto == dieta.IDProdutoFeno);
                        // Adds ConsumoFeno times recebe to the entry's total.
                        resumo.Consumo += dieta.ConsumoFeno.Value * recebe;
                        resumo.NumeroAnimais_RebanhoLeiteiro += recebe;
                        // The monthly multiplier is recebe times MateriaSeca_Feno, which must be
                        // non-null here.
                        resumo.consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Feno.Value, resumo.consumoMes);
                    }
                    else
                    {
                        // New hay entry, with ids taken from this diet.
                        ResumoProdutoDietaRebanhoLeiteiro produto = new ResumoProdutoDietaRebanhoLeiteiro()
                        {
                            IDDietaRebanhoLeiteiro = dieta.IDDietaRebanhoLeiteiro,
                            IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro,
                            IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro,
                            IDAnimalRebanhoLeiteiro = dieta.IDAnimalRebanhoLeiteiro,
                            IDRebanhoLactantes = dieta.IDRebanhoLactantes,
                            Ano = dieta.Ano,
                            Consumo = dieta.ConsumoFeno * recebe,
                            IDProduto = dieta.IDProdutoFeno,
                            Descricao_Produto = dieta.Descricao_ProdutoFeno,
                            MateriaSeca = dieta.MateriaSeca_Feno ?? 0,
                            ProteinaBruta = dieta.ProteinaBruta_Feno ?? 0,
                            NutDigTotais = dieta.NutDigTotais_Feno ?? 0,
                            NumeroAnimais_RebanhoLeiteiro = recebe,
                            consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_Feno.Value)
                        };

                        newList.Add(produto);
                        
                    }                    
                }
                #endregion


                #region PRESECADO
                // PreSecado is the last feed kind and repeats the same steps with its own fields.
                if (dieta.IDProdutoPreSecado != null && dieta.ConsumoPreSecado != null)
                {
                    //Número de Animais
                    Decimal recebe = 0;
                    if (dieta.IDRebanhoLactantes != null)
                        recebe = dieta.Plantel_Lactantes.Value;
                    else
                    {
                        if (dieta.IDAnimalRebanhoLeiteiro != null)
                            recebe = 1;
                        else
                            recebe = dieta.NumeroAnimais_RebanhoLeiteiro.Value;
                    }

                    // Same deduction and clamp as in the other three blocks.
                    if (dieta.IDRebanhoLactantes == null && dieta.IDAnimalRebanhoLeiteiro == null && numeroAnimaisComplemento > 0)
                    {
                        recebe = recebe - numeroAnimaisComplemento;
                        if (recebe < 0)
                            recebe = 0;
                    }

                    if (newList.Any(x => x.IDProduto == dieta.IDProdutoPreSecado))
                    {
                        ResumoProdutoDietaRebanhoLeiteiro resumo = newList.First(x => x.IDProduto == dieta.IDProdutoPreSecado);
                        // Adds ConsumoPreSecado times recebe to the entry's total.
                        resumo.Consumo += dieta.ConsumoPreSecado.Value * recebe;
                        resumo.NumeroAnimais_RebanhoLeiteiro += recebe;
                        // The monthly multiplier is recebe times MateriaSeca_PreSecado, which must
                        // be non-null here.
                        resumo.consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_PreSecado.Value, resumo.consumoMes);
                    }
                    else
                    {
                        // New PreSecado entry, created when no entry holds this product id yet.
                        ResumoProdutoDietaRebanhoLeiteiro produto = new ResumoProdutoDietaRebanhoLeiteiro()
                        {
                            IDDietaRebanhoLeiteiro = dieta.IDDietaRebanhoLeiteiro,
                            IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro,
                            IDRebanhoLeiteiro = dieta.IDRebanhoLeiteiro,
                            IDAnimalRebanhoLeiteiro = dieta.IDAnimalRebanhoLeiteiro,
                            IDRebanhoLactantes = dieta.IDRebanhoLactantes,
                            Ano = dieta.Ano,
                            Consumo = dieta.ConsumoPreSecado * recebe,
                            IDProduto = dieta.IDProdutoPreSecado,
                            Descricao_Produto = dieta.Descricao_ProdutoPreSecado,
                            MateriaSeca = dieta.MateriaSeca_PreSecado ?? 0,
                            ProteinaBruta = dieta.ProteinaBruta_PreSecado ?? 0,
                            NutDigTotais = dieta.NutDigTotais_PreSecado ?? 0,
                            NumeroAnimais_RebanhoLeiteiro = recebe,
                            consumoMes = populaConsumoMes(dieta, recebe * dieta.MateriaSeca_PreSecado.Value)
                        };

                        newList.Add(produto);

                    }
                }
                #endregion
            }

            // Entries appear in the order their products were first met: diet by diet, and within
            // a diet silage, ration, hay, then PreSecado.
            return newList;
        }
    }

}
