using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("MAQUINA")]
    public class Maquina : SyncEntity
    {
        [Key] [Column("IDMAQUINA")]
        public long IDMaquina { get; set; }
        [Column("ADQUIRIDODETERCEIRO")]
        public string AdquiridoDeTerceiro { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("CHASSI")]
        public string Chassi { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATAATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DESCRICAOOFERTA")]
        public string DescricaoOferta { get; set; }
        [NotMapped]
        public string DescricaoProduto { get; set; }
        [Column("DISPONIVELPARAVENDA", TypeName = "NUMERIC")]
        public string DisponivelParaVenda { get; set; }
        [Column("IDEMPRESACONCORRENTE")]
        public long? IDEmpresaConcorrente { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDUSUARIOALTERACAO")]
        public long? IDUsuarioAlteracao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("ICONE")]
        public string Icone { get; set; }
        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long? Idaplicacaoequipamento { get; set; }
        [NotMapped]
        public List<ParceiroMaquina> ListaParceiroMaquina { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("POTENCIA")]
        public string Potencia { get; set; }
        [Column("PRESTASERVICOTERCEIRO")]
        public string Prestaservicoterceiro { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [NotMapped] [JsonIgnore]
        public string ano { get => Ano; set => Ano = value; }
        [Column("HORIMETRO")]
        public string horimetro { get; set; }
        [NotMapped] [JsonIgnore]
        public long? idProduto { get => IDProduto; set => IDProduto = value; }
        [NotMapped] [JsonIgnore]
        public string potencia { get => Potencia; set => Potencia = value; }
        [NotMapped]
        public string produto { get; set; }
        [NotMapped] [JsonIgnore]
        public decimal valor { get => Valor; set => Valor = value; }

        /// <summary>
        /// A level of the machinery hierarchy of product classes (1 group, 2 brand, 3 line,
        /// 4 family); levels are equal when their numbers are.
        /// </summary>
        public class NivelMaquinario
        {
            public static readonly NivelMaquinario Grupo = new NivelMaquinario(1, "Grupo");
            public static readonly NivelMaquinario Marca = new NivelMaquinario(2, "Marca");
            public static readonly NivelMaquinario Linha = new NivelMaquinario(3, "Linha");
            public static readonly NivelMaquinario Familia = new NivelMaquinario(4, "Família");

            public int Nivel { get; set; }
            public string Descricao { get; set; }

            /// <summary>The hierarchy levels in use for machines (null = not used): group, brand,
            /// line and family.</summary>
            public int? NivelMaquinaGrupo { get; set; }
            public int? NivelMaquinaMarca { get; set; }
            public int? NivelMaquinaLinha { get; set; }
            public int? NivelMaquinaFamilia { get; set; }

            /// <summary>The level of the product classes below the machine levels in use.</summary>
            public int NivelClasseDeProduto => (NivelMaquinaFamilia ?? NivelMaquinaLinha ?? NivelMaquinaMarca ?? NivelMaquinaGrupo ?? (Nivel - 1)) + 1;

            public NivelMaquinario() { }

            public NivelMaquinario(int Nivel, string Descricao)
            {
                this.Nivel = Nivel;
                this.Descricao = Descricao;
            }

            public static NivelMaquinario PorNivel(int Nivel)
            {
                switch (Nivel)
                {
                    case 1: return Grupo;
                    case 2: return Marca;
                    case 3: return Linha;
                    case 4: return Familia;
                    default: return new NivelMaquinario(Nivel, Nivel.ToString());
                }
            }

            public override bool Equals(object obj) => obj is NivelMaquinario outro && outro.Nivel == Nivel;
            public override int GetHashCode() => Nivel;
            public static bool operator ==(NivelMaquinario a, NivelMaquinario b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));
            public static bool operator !=(NivelMaquinario a, NivelMaquinario b) => !(a == b);
            public override string ToString() => Descricao;
        }
    }
}
