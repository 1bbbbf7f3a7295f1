// Stands in for Castle ActiveRecord (not served on NuGet): ActiveRecordBase<T>, ActiveRecordStarter,
// ActiveRecordMediator and HqlBasedQuery, handing on to NHibernate 5. Each call opens its own session
// (the code uses no SessionScope) and everything is mapped non-lazy, so loaded records work detached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Castle.ActiveRecord.Framework;
using NHibernate;
using NHibernate.Criterion;

namespace Castle.ActiveRecord
{
    public class ActiveRecordException : Exception
    {
        public ActiveRecordException(string message) : base(message) { }
    }

    public class NotFoundException : ActiveRecordException
    {
        public NotFoundException(string message) : base(message) { }
    }

    public interface IActiveRecordQuery
    {
        object Execute(ISession session);
    }

    public static class ActiveRecordStarter
    {
        private static bool initialized;

        public static bool IsInitialized { get { return initialized; } }

        public static void ResetInitializationFlag() { initialized = false; }

        public static void Initialize(IConfigurationSource source, params Type[] types)
        {
            if (initialized)
                throw new ActiveRecordException("You can't invoke ActiveRecordStarter.Initialize more than once");
            var cfg = new NHibernate.Cfg.Configuration();
            foreach (var p in source.Properties)
                cfg.SetProperty(p.Key, p.Value);
            foreach (Type t in types)
                cfg.AddXmlString(Mapping(t));
            ActiveRecordMediator.Holder = new SessionFactoryHolder(cfg.BuildSessionFactory());
            initialized = true;
        }

        private static string Q(string name) { return "`" + name + "`"; }
        private static string E(string s) { return SecurityElement.Escape(s); }
        private static string ClassName(Type t) { return E(t.FullName + ", " + t.Assembly.GetName().Name); }

        /// <summary>hbm.xml for one record type, from its attributes.</summary>
        internal static string Mapping(Type t)
        {
            var ar = (ActiveRecordAttribute)Attribute.GetCustomAttribute(t, typeof(ActiveRecordAttribute));
            string table = ar != null && ar.Table != null ? ar.Table : t.Name;
            var id = new StringBuilder();
            var ts = new StringBuilder();
            var rest = new StringBuilder();
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var pk = (PrimaryKeyAttribute)Attribute.GetCustomAttribute(p, typeof(PrimaryKeyAttribute));
                if (pk != null)
                {
                    bool numeric = p.PropertyType == typeof(int) || p.PropertyType == typeof(long);
                    // Only Native, Identity and Increment on an int or long key become the native
                    // generator, and every other kind becomes assigned, so HiLo, Sequence or Uuid
                    // keys must be set by the caller, unlike Castle, which hands each
                    // PrimaryKeyType to the matching NHibernate generator; an empty Guid key is
                    // filled in by Create instead.
                    string gen = (pk.Generator == PrimaryKeyType.Native || pk.Generator == PrimaryKeyType.Identity || pk.Generator == PrimaryKeyType.Increment) && numeric
                        ? "native" : "assigned";
                    id.AppendFormat("<id name=\"{0}\" column=\"{1}\"><generator class=\"{2}\"/></id>", p.Name, E(Q(pk.Column ?? p.Name)), gen);
                    continue;
                }
                var stamp = (TimestampAttribute)Attribute.GetCustomAttribute(p, typeof(TimestampAttribute));
                if (stamp != null)
                {
                    ts.AppendFormat("<timestamp name=\"{0}\" column=\"{1}\"/>", p.Name, E(Q(stamp.Column ?? p.Name)));
                    continue;
                }
                var prop = (PropertyAttribute)Attribute.GetCustomAttribute(p, typeof(PropertyAttribute));
                if (prop != null)
                {
                    rest.AppendFormat("<property name=\"{0}\" column=\"{1}\"{2}/>", p.Name, E(Q(prop.Column ?? p.Name)),
                        prop.ColumnType != null ? " type=\"" + E(prop.ColumnType) + "\"" : "");
                    continue;
                }
                var owner = (BelongsToAttribute)Attribute.GetCustomAttribute(p, typeof(BelongsToAttribute));
                if (owner != null)
                {
                    rest.AppendFormat("<many-to-one name=\"{0}\" column=\"{1}\" class=\"{2}\" lazy=\"false\" fetch=\"join\"/>",
                        p.Name, E(Q(owner.Column ?? p.Name)), ClassName(p.PropertyType));
                    continue;
                }
                var many = (HasManyAttribute)Attribute.GetCustomAttribute(p, typeof(HasManyAttribute));
                if (many != null)
                {
                    Type item = many.MapType ?? p.PropertyType.GetGenericArguments()[0];
                    string cascade = many.Cascade == ManyRelationCascadeEnum.AllDeleteOrphan ? "all-delete-orphan"
                        : many.Cascade == ManyRelationCascadeEnum.SaveUpdate ? "save-update"
                        : many.Cascade.ToString().ToLowerInvariant();
                    rest.AppendFormat("<bag name=\"{0}\" inverse=\"{1}\" cascade=\"{2}\" lazy=\"false\" fetch=\"subselect\"><key column=\"{3}\"/><one-to-many class=\"{4}\"/></bag>",
                        p.Name, many.Inverse ? "true" : "false", cascade, E(Q(many.ColumnKey ?? t.Name)), ClassName(item));
                }
            }
            return "<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" default-lazy=\"false\">" +
                "<class name=\"" + ClassName(t) + "\" table=\"" + E(Q(table)) + "\" lazy=\"false\">" +
                id + ts + rest + "</class></hibernate-mapping>";
        }
    }

    internal class SessionFactoryHolder : ISessionFactoryHolder
    {
        private readonly ISessionFactory factory;
        public SessionFactoryHolder(ISessionFactory factory) { this.factory = factory; }
        /// <summary>
        /// The type is ignored and every record type shares the one factory built by Initialize,
        /// where Castle can keep a separate factory for each root type.
        /// </summary>
        public ISessionFactory GetSessionFactory(Type type) { return factory; }
    }

    public class ActiveRecordMediator
    {
        internal static ISessionFactoryHolder Holder;
        // One record operation at a time: SQLite takes one writer and the callers share records freely.
        private static readonly object gate = new object();

        public static ISessionFactoryHolder GetSessionFactoryHolder() { return Holder; }

        internal static R Run<R>(Func<ISession, R> work)
        {
            if (Holder == null)
                throw new ActiveRecordException("An ActiveRecord class was used but the framework seems not properly initialized.");
            lock (gate)
            {
                using (ISession s = Holder.GetSessionFactory(null).OpenSession())
                using (ITransaction tx = s.BeginTransaction())
                {
                    R r = work(s);
                    tx.Commit();
                    return r;
                }
            }
        }

        public static object ExecuteQuery(IActiveRecordQuery query)
        {
            return Run(s => query.Execute(s));
        }
    }

    [Serializable]
    public abstract class ActiveRecordBase<T> where T : class
    {
        public static T[] FindAll() { return SlicedFindAll(-1, -1, (Order[])null); }
        public static T[] FindAll(params ICriterion[] criteria) { return SlicedFindAll(-1, -1, null, criteria); }
        public static T[] FindAll(Order order, params ICriterion[] criteria) { return SlicedFindAll(-1, -1, new[] { order }, criteria); }
        public static T[] FindAll(Order[] orders, params ICriterion[] criteria) { return SlicedFindAll(-1, -1, orders, criteria); }

        public static T[] FindAll(DetachedCriteria detachedCriteria, params Order[] orders)
        {
            return ActiveRecordMediator.Run(s =>
            {
                ICriteria c = detachedCriteria.GetExecutableCriteria(s);
                if (orders != null) foreach (Order o in orders) c.AddOrder(o);
                return c.List<T>().ToArray();
            });
        }

        public static T[] SlicedFindAll(int firstResult, int maxResults, params ICriterion[] criteria)
        {
            return SlicedFindAll(firstResult, maxResults, null, criteria);
        }

        public static T[] SlicedFindAll(int firstResult, int maxResults, Order[] orders, params ICriterion[] criteria)
        {
            return ActiveRecordMediator.Run(s =>
            {
                ICriteria c = s.CreateCriteria(typeof(T));
                if (criteria != null) foreach (ICriterion cr in criteria) c.Add(cr);
                if (orders != null) foreach (Order o in orders) c.AddOrder(o);
                if (firstResult >= 0) c.SetFirstResult(firstResult);
                if (maxResults >= 0) c.SetMaxResults(maxResults);
                return c.List<T>().ToArray();
            });
        }

        public static T FindFirst(params ICriterion[] criteria) { return FindFirst(null, criteria); }

        public static T FindFirst(Order[] orders, params ICriterion[] criteria)
        {
            T[] r = SlicedFindAll(0, 1, orders, criteria);
            return r.Length > 0 ? r[0] : null;
        }

        public static T TryFind(object id) { return ActiveRecordMediator.Run(s => s.Get<T>(id)); }

        public static T Find(object id)
        {
            T r = TryFind(id);
            if (r == null)
                throw new NotFoundException(String.Format("Could not find {0} with id {1}", typeof(T).Name, id));
            return r;
        }

        public virtual void Create()
        {
            // a Guid key left empty gets a new value, as ActiveRecord's Guid generator did
            foreach (PropertyInfo p in GetType().GetProperties())
                if (p.PropertyType == typeof(Guid) && Attribute.IsDefined(p, typeof(PrimaryKeyAttribute)) && (Guid)p.GetValue(this) == Guid.Empty)
                    p.SetValue(this, Guid.NewGuid());
            ActiveRecordMediator.Run(s => s.Save(this));
        }

        public virtual void Update() { ActiveRecordMediator.Run(s => { s.Update(this); return 0; }); }
        public virtual void Save() { ActiveRecordMediator.Run(s => { s.SaveOrUpdate(this); return 0; }); }
        public virtual void Delete() { ActiveRecordMediator.Run(s => { s.Delete(this); return 0; }); }
    }
}

namespace Castle.ActiveRecord.Queries
{
    /// <summary>An HQL query with positional (?) parameters; Execute gives the rows as an ArrayList.</summary>
    public class HqlBasedQuery : IActiveRecordQuery
    {
        private readonly string hql;
        private readonly object[] parameters;

        /// <summary>
        /// targetType is ignored here, while Castle uses it to pick the session for the query; with
        /// one shared factory, the HQL alone decides what is read.
        /// </summary>
        public HqlBasedQuery(Type targetType, string hql, params object[] positionalParameters)
        {
            this.hql = hql;
            parameters = positionalParameters ?? new object[0];
        }

        public object Execute(ISession session)
        {
            IQuery q = session.CreateQuery(hql);
            for (int i = 0; i < parameters.Length; i++)
                q.SetParameter(i, parameters[i]);
            return new ArrayList(q.List());
        }
    }
}
