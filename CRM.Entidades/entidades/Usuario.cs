using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIO")]
    public class Usuario : SyncEntity
    {
        [Key] [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("ALTERAFRETE")]
        public string Alterafrete { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("AUTOLOGIN")]
        public string Autologin { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CONDICAODEPAGAMENTOFIXA")]
        public string Condicaodepagamentofixa { get; set; }
        [Column("CONSULTAESTOQUE")]
        public int? Consultaestoque { get; set; }
        [Column("CONSULTAESTOQUETABELAPRECOESTOQUE")]
        public decimal? Consultaestoquetabelaprecoestoque { get; set; }
        [Column("CREA")]
        public string Crea { get; set; }
        [NotMapped]
        public int DBID { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATACADASTROSENHA")]
        public DateTime? Datacadastrosenha { get; set; }
        [Column("DATAFIMVIGENCIATECNICO")]
        public DateTime? Datafimvigenciatecnico { get; set; }
        [Column("DATAFIMVIGENCIAVENDEDOR")]
        public DateTime? Datafimvigenciavendedor { get; set; }
        [Column("DATAINICIOVIGENCIATECNICO")]
        public DateTime? Datainiciovigenciatecnico { get; set; }
        [Column("DATAINICIOVIGENCIAVENDEDOR")]
        public DateTime? Datainiciovigenciavendedor { get; set; }
        [Column("DEPARTAMENTO")]
        public string Departamento { get; set; }
        [Column("DESPESAVIAGEMMENSAL")]
        public string Despesaviagemmensal { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        /// <summary>
        /// Bounds of the user's domain in USUARIOHIERARQUIA, read with the hierarchy rows.
        /// </summary>
        [NotMapped]
        public decimal? Iniciodominio { get; set; }
        [NotMapped]
        public decimal? Finaldominio { get; set; }
        [Column("ENVIAATENDIMENTOAUTOMATICO")]
        public string Enviaatendimentoautomatico { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPOSTODETRABALHO")]
        public long? IDPostoDeTrabalho { get; set; }
        [Column("IDPROFISSAO")]
        public long? IDProfissao { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("LEMBRARSENHA")]
        public string Lembrarsenha { get; set; }
        [Column("LICENCIADO")]
        public string Licenciado { get; set; }
        [Column("LOGIN")]
        public string Login { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("NOTIFICACAONAOFECHAMENTO")]
        public int Notificacaonaofechamento { get; set; }
        [Column("NOTIFICACAONOTAOPORTUNIDADE")]
        public string Notificacaonotaoportunidade { get; set; }
        [Column("NOTIFICACAOSOLICITACAO")]
        public string Notificacaosolicitacao { get; set; }
        [Column("PRAZOVENCIMENTOSENHA")]
        public string Prazovencimentosenha { get; set; }
        [Column("RECEBERDADOSMULTISELECAO")]
        public string Receberdadosmultiselecao { get; set; }
        [Column("RESTRINGIRFILIALENTREGA")]
        public bool? RestringirFilialEntrega { get; set; }
        [Column("ROOT")]
        public decimal Root { get; set; }
        [Column("SENHA")]
        public string Senha { get; set; }
        [Column("TEMP_PRODUTOSVIGENTESPORUSUARIO")]
        public string Temp_produtosvigentesporusuario { get; set; }
        [Column("USACHAT")]
        public bool UsaChat { get; set; }
        [Column("USUARIOGERENTE")]
        public string UsuarioGerente { get; set; }
        [Column("VENDEPRODUTOSEMPRECO", TypeName = "NUMERIC")]
        public decimal? Vendeprodutosempreco { get; set; }
        [Column("SOLICITARSENHA")]
        public bool? SolicitarSenha { get; set; }
    }
}
