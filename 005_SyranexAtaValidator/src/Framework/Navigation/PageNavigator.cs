using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.Events;
using Prism.Regions;

namespace Syranex.Ata.Validator.Framework.Navigation
{
    /// <summary>
    /// Shows pages in the shell's main content region: a PushPageEvent shows the page its target names and
    /// keeps the previous ones, a PopPageEvent goes back one. Page view models that are INavigationAware are
    /// told when they are left or shown, and decide whether their page instance is reused. After each page
    /// shown, canGoBackChanged is told whether a page lies below it.
    /// </summary>
    public class PageNavigator
    {
        private readonly ContentControl _region;
        private readonly IDictionary<string, Func<FrameworkElement>> _pageFactories;
        private readonly Action<bool> _canGoBackChanged;
        private readonly Dictionary<string, FrameworkElement> _createdPages = new Dictionary<string, FrameworkElement>();
        private readonly Stack<KeyValuePair<string, FrameworkElement>> _previousPages = new Stack<KeyValuePair<string, FrameworkElement>>();
        private KeyValuePair<string, FrameworkElement> _currentPage;

        public PageNavigator(ContentControl region, IEventAggregator eventAggregator, IDictionary<string, Func<FrameworkElement>> pageFactories,
            Action<bool> canGoBackChanged)
        {
            _region = region;
            _pageFactories = pageFactories;
            _canGoBackChanged = canGoBackChanged;
            eventAggregator.GetEvent<PushPageEvent>().Subscribe(args => Push(args.Target));
            eventAggregator.GetEvent<PopPageEvent>().Subscribe(args => Pop());
        }

        public void Push(string target)
        {
            var context = new NavigationContext(target);
            if(!_createdPages.TryGetValue(target, out var page) || (page.DataContext as INavigationAware)?.IsNavigationTarget(context) != true)
            {
                page = _pageFactories[target]();
                _createdPages[target] = page;
            }

            if(_currentPage.Value != null)
            {
                (_currentPage.Value.DataContext as INavigationAware)?.OnNavigatedFrom(context);
                _previousPages.Push(_currentPage);
            }
            Show(new KeyValuePair<string, FrameworkElement>(target, page), context);
        }

        public void Pop()
        {
            if(_previousPages.Count == 0)
                return;
            var previous = _previousPages.Pop();
            var context = new NavigationContext(previous.Key);
            (_currentPage.Value?.DataContext as INavigationAware)?.OnNavigatedFrom(context);
            Show(previous, context);
        }

        private void Show(KeyValuePair<string, FrameworkElement> page, NavigationContext context)
        {
            _currentPage = page;
            _region.Content = page.Value;
            (page.Value.DataContext as INavigationAware)?.OnNavigatedTo(context);
            _canGoBackChanged(_previousPages.Count > 0);
        }
    }
}
