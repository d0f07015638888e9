/*
 * Builds the plan page in code: a title bar with an edit-mode overlay shown by IsEditModeOn, and a
 * root grid layering the grouped session list under notices shown by NothingAtAll and
 * BuildingPlan.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Utils;
using Xamarin.Forms.PlatformConfiguration;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Extended;
using StudyPlanner.Models;
using StudyPlanner.Utils.Selectors;

namespace StudyPlanner.Views
{
    public partial class MyPlan : ContentPage
    {
        private Grid root;
        private Xamarin.Forms.ListView FutureDates;

        /// <summary>
        /// Every child of root sits in the same cell, so the order of Children.Add sets what draws
        /// on top, with the add button last.
        /// </summary>
        private void InitializeComponent()
        {
            var normalDay = new DataTemplate(LoadDataTemplate);
            var examDay = new DataTemplate(LoadExamDayTemplate);
            var examDayTemplateSelector = new ExamDaySelector
            {
                ValidTemplate = examDay,
                InvalidTemplate = normalDay
            };

            Resources = new ResourceDictionary
            {
                { "normalDay", normalDay },
                { "examDay", examDay },
                { "examDayTemplateSelector", examDayTemplateSelector }
            };

            Thickness navBarPadding = Device.RuntimePlatform == Device.iOS
                ? new Thickness(0, 0, 0, 4)
                : new Thickness(0);

            // Navigation bar
            var heading = new Label
            {
                Text = "My Plan",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = GetStyle("NavbarHeading")
            };
            Grid.SetColumn(heading, 0);

            var editButton = new Button
            {
                Text = "\uF044",
                IsVisible = true,
                Style = GetStyle("NavBarButton")
            };
            Grid.SetColumn(editButton, 1);
            Grid.SetRow(editButton, 0);
            editButton.Clicked += EditClicked;
            AutomationProperties.SetName(editButton, "Edit study plan");

            var exportButton = new Button
            {
                Text = "\uF56E",
                Style = GetStyle("NavBarButton")
            };
            Grid.SetColumn(exportButton, 2);
            Grid.SetRow(exportButton, 0);
            exportButton.Clicked += Export;
            AutomationProperties.SetName(exportButton, "Export study plan");

            var navBarGrid = new Grid
            {
                Padding = navBarPadding,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            navBarGrid.Children.Add(heading);
            navBarGrid.Children.Add(editButton);
            navBarGrid.Children.Add(exportButton);

            var cancelButton = new Button
            {
                Text = "\uF00D",
                FontSize = 25,
                Style = GetStyle("NavBarButton")
            };
            Grid.SetColumn(cancelButton, 0);
            Grid.SetRow(cancelButton, 0);
            cancelButton.Clicked += CancelClicked;

            var saveButton = new Button
            {
                Text = "\uF00C",
                FontSize = 22,
                Style = GetStyle("NavBarButton")
            };
            Grid.SetColumn(saveButton, 1);
            Grid.SetRow(saveButton, 0);
            saveButton.Clicked += SaveClicked;
            AutomationProperties.SetName(saveButton, "tick icon");

            var editModeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = navBarPadding,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            editModeGrid.SetBinding(IsVisibleProperty, "IsEditModeOn");
            editModeGrid.Children.Add(cancelButton);
            editModeGrid.Children.Add(saveButton);

            var titleView = new Grid();
            titleView.Children.Add(navBarGrid);
            titleView.Children.Add(editModeGrid);
            Xamarin.Forms.NavigationPage.SetTitleView(this, titleView);

            // Page content
            root = new Grid();
            root.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            FutureDates = new Xamarin.Forms.ListView(ListViewCachingStrategy.RecycleElement)
            {
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = examDayTemplateSelector
            };
            Grid.SetRow(FutureDates, 0);
            FutureDates.On<iOS>().SetGroupHeaderStyle(GroupHeaderStyle.Grouped);
            FutureDates.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, "Sessions");
            FutureDates.ItemSelected += SessionSelected;
            FutureDates.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));

            var infiniteScroll = new InfiniteScrollBehavior();
            infiniteScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, "IsBusy");
            FutureDates.Behaviors.Add(infiniteScroll);

            // List header
            var todayLabel = new Label
            {
                Style = GetStyle("ListLabelText"),
                Text = "Today"
            };

            var todayStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { todayLabel }
            };

            var todayPill = new Frame
            {
                Style = GetStyle("ListLabelPillToday"),
                Margin = new Thickness(-16, 16, 12, 16),
                Content = todayStack
            };

            var todayRow = new StackLayout
            {
                Children = { todayPill }
            };
            Grid.SetRow(todayRow, 0);
            todayRow.SetBinding(IsVisibleProperty, "NothingToday");

            var todayGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            todayGrid.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.Black);
            todayGrid.Children.Add(todayRow);

            var infoIcon = new Label
            {
                Text = "\uF05A",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStyle("WarningIcon")
            };
            Grid.SetRow(infoIcon, 1);
            infoIcon.SetBinding(IsVisibleProperty, "NothingToday");
            infoIcon.SetAppThemeColor(Label.TextColorProperty, GetColor("ColorLightGreyLight"), GetColor("ColorLightGreyDark"));

            var nothingTodayLabel = new Label
            {
                Text = "You have no plans to study today.",
                Margin = new Thickness(24),
                FontSize = 16,
                LineHeight = 1,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            nothingTodayLabel.SetDynamicResource(StyleProperty, "ListItemTextStyle");
            nothingTodayLabel.SetBinding(IsVisibleProperty, "NothingToday");
            Grid.SetRow(nothingTodayLabel, 2);
            nothingTodayLabel.SetAppThemeColor(Label.TextColorProperty, Color.Black, Color.White);
            nothingTodayLabel.SetDynamicResource(Label.FontFamilyProperty, "Gotham-Medium");

            var header = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            header.Children.Add(todayGrid);
            header.Children.Add(infoIcon);
            header.Children.Add(nothingTodayLabel);

            FutureDates.Header = header;
            FutureDates.GroupHeaderTemplate = HeadingTemplate;

            root.Children.Add(FutureDates);

            // No schedule notice
            var noScheduleIcon = new Label
            {
                Text = "\uF071",
                Style = GetStyle("WarningIcon")
            };
            noScheduleIcon.SetAppThemeColor(Label.TextColorProperty, GetColor("ColorWarningLight"), GetColor("ColorWarningDark"));

            var noScheduleTitle = new Label
            {
                Style = GetStyle("WarningTitle")
            };
            noScheduleTitle.SetBinding(Label.TextProperty, "NoScheduleTitle");

            var noScheduleContent = new Label
            {
                Style = GetStyle("WarningContent")
            };
            noScheduleContent.SetBinding(Label.TextProperty, "NoScheduleContent");

            var noScheduleStack = new StackLayout
            {
                Style = GetStyle("WarningStack"),
                Children = { noScheduleIcon, noScheduleTitle, noScheduleContent }
            };
            Grid.SetRow(noScheduleStack, 0);

            var noScheduleGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(noScheduleGrid, 0);
            noScheduleGrid.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            noScheduleGrid.SetBinding(IsVisibleProperty, "NothingAtAll");
            noScheduleGrid.Children.Add(noScheduleStack);

            root.Children.Add(noScheduleGrid);

            // Building plan notice
            var buildingIcon = new Label
            {
                Text = "\uF085",
                Style = GetStyle("WarningIcon")
            };
            buildingIcon.SetAppThemeColor(Label.TextColorProperty, GetColor("ColorSecondaryLight"), GetColor("ColorSecondaryDark"));

            var buildingTitle = new Label
            {
                Text = "Building plan...",
                Style = GetStyle("WarningTitle")
            };

            var buildingContent = new Label
            {
                Text = "Please wait while we build your new plan",
                Style = GetStyle("WarningContent")
            };

            var buildingStack = new StackLayout
            {
                Style = GetStyle("WarningStack"),
                Children = { buildingIcon, buildingTitle, buildingContent }
            };
            Grid.SetRow(buildingStack, 0);

            var buildingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(buildingGrid, 0);
            buildingGrid.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.FromHex("#222222"));
            buildingGrid.SetBinding(IsVisibleProperty, "BuildingPlan");
            buildingGrid.Children.Add(buildingStack);

            root.Children.Add(buildingGrid);

            var addButton = new Button
            {
                Style = GetStyle("ButtonAdd")
            };
            addButton.Clicked += fabClick;
            root.Children.Add(addButton);

            Content = root;
        }

        /// <summary>
        /// Reads a shared style from the application resources, so every key used must already be
        /// defined there.
        /// </summary>
        private static Style GetStyle(string key)
        {
            return (Style)Xamarin.Forms.Application.Current.Resources[key];
        }

        private static Color GetColor(string key)
        {
            return (Color)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
