using System;
using UnityEngine;

namespace DalmeLio.Unity
{
    /// <summary>
    /// Keeps one Component built by the subclass's OnInitialise from a model and a context.
    /// Initialise throws ArgumentNullException when either argument is null, then destroys the
    /// previous instance's GameObject and clears the stored model and context before storing the
    /// new ones. A non-null result is named after model.ToString(); a null result is returned as
    /// is.
    /// </summary>
    public abstract class ComponentAdapter<TModel, TContext> where TModel : class where TContext : Component
    {
        private TModel _model;
        private TContext _context;
        private Component _instance;

        protected abstract Component OnInitialise(TModel model, TContext context, Transform parent);

        public Component Initialise(TModel model, TContext context, Transform parent)
        {
            if (model == null) throw new ArgumentNullException();
            if (context == null) throw new ArgumentNullException();

            Clear();

            _model = model;
            _context = context;

            _instance = null;

            if (_model != null)
            {
                _instance = OnInitialise(model, context, parent);

                if (_instance != null) _instance.name = model.ToString();
            }

            return _instance;
        }

        private void Clear()
        {
            _model = default(TModel);
            _context = default(TContext);

            if (_instance)
            {
                _instance.DestroyGameObject();
                _instance = null;
            }
        }
    }
}
