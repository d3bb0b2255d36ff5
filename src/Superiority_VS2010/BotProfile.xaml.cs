using System;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Superiority.Core;
namespace Superiority
{
	public partial class BotProfile : UserControl
	{
		private Profile profile;
		private string statusText;
		private string imageText;
		private int discShowed;
		private bool isCreating;
		private Paragraph chatParagraph;
		private BnetConfiguration configuration;
		private Superiority.Core.ConfigurationManager configMan;
		private Border lastBorder;
		public string lastWhispered;
		private string lastProfile;
		private Users userList = new Users();
		public BotProfile(Profile p, bool creating)
		{
			InitializeComponent();
			profile = p;
			chatParagraph = new Paragraph();
			flowDocReader.Document.Blocks.Add(chatParagraph);
			p.Connection.ConnectionCompleted += new BNCSConnection.ConnectionCompletedEventHandler(Connection_ConnectionCompleted);
			p.Connection.ConnectionEnded += new BNCSConnection.ConnectionEndedEventHandler(Connection_ConnectionEnded);
			p.Connection.CDKeyCryptReturned += new BNCSConnection.CDKeyCryptReturnedEventHandler(Connection_CDKeyCryptReturned);
			p.Connection.AuthInfoReturned += new BNCSConnection.AuthInfoReturnedEventHandler(Connection_AuthInfoReturned);
			p.Connection.AuthCheckReturned += new BNCSConnection.AuthCheckReturnedEventHandler(Connection_AuthCheckReturned);
			p.Connection.AccountLogonPassed += new BNCSConnection.AccountLogonPassedEventHandler(Connection_AccountLogonPassed);
			p.Connection.EnteredChattingEnvironment += new BNCSConnection.EnteredChattingEnvironmentEventHandler(Connection_EnteredChattingEnvironment);
			p.Connection.JoinedChannel += new BNCSConnection.JoinedChannelEventHandler(Connection_JoinedChannel);
			p.Connection.UserInChannel += new BNCSConnection.UserInChannelEventHandler(Connection_UserInChannel);
			p.Connection.UserJoinedChannel += new BNCSConnection.UserJoinedChannelEventHandler(Connection_UserJoinedChannel);
			p.Connection.UserLeftChannel += new BNCSConnection.UserLeftChannelEventHandler(Connection_UserLeftChannel);
			p.Connection.UserWhispered += new BNCSConnection.UserWhisperedEventHandler(Connection_UserWhispered);
			p.Connection.UserReceivedWhisper += new BNCSConnection.UserReceivedWhisperEventHandler(Connection_UserReceivedWhisper);
			p.Connection.UserTalkedInChannel += new BNCSConnection.UserTalkedInChannelEventHandler(Connection_UserTalkedInChannel);
			p.Connection.UserEmotedInChannel += new BNCSConnection.UserEmotedInChannelEventHandler(Connection_UserEmotedInChannel);
			p.Connection.UserInformation += new BNCSConnection.UserInformationEventHandler(Connection_UserInformation);
			p.Connection.UserError += new BNCSConnection.UserErrorEventHandler(Connection_UserError);
			p.Connection.UserStatUpdate += new BNCSConnection.UserStatUpdateEventHandler(Connection_UserStatUpdate);
			p.Connection.UserProfileReturned += new BNCSConnection.UserProfileReturnedEventHandler(Connection_UserProfileReturned);

			SendMessage(new ChatNode("Welcome to Superiority.NET", Brushes.SkyBlue));
			statusText = "Disconnected from Battle.net";
			imageText = "Disconnected.png";
			isCreating = creating;
			if (ProfileStatusUpdated != null)
			{
				ProfileStatusUpdated(statusText, imageText, profile);
			}
			
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
				if (configMan.AutoConnect)
				{
					SendMessage(new ChatNode("Auto-connecting Profile..", Brushes.LightGray));
					this.Connect();
				}
			}
			catch (Exception)
			{
				if (creating)
				{
					//Ok, ignore the error, we're creating a new config.
					configMan = new Superiority.Core.ConfigurationManager();
					configMan.Configuration = new BnetConfiguration();
					configuration = (BnetConfiguration)configMan.Configuration;
				}
				else
				{
					//Error, show error dialog.
					configMan = new Superiority.Core.ConfigurationManager();
					errDesc.Text = "There is an error in your configuration XML file!";
					ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
					ConfigBg.Visibility = Visibility.Visible;
					ErrorDialog.Visibility = Visibility.Visible;
					this.lastBorder = ErrorDialog;
				}
			}
			if (creating)
			{
				this.ShowProfilePane();
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
		}

		public void Connect()
		{
			try
			{
				profile.Connection.Connect(profile.Name);
			}
			catch (ConnectionFailedException)
			{
				SendMessage(new ChatNode("Unable to connect to the remote server, this may mean your BNLS or BNCS server is down.", Brushes.Salmon));
				this.Connection_ConnectionEnded();
				return;
			}
			catch (ConfigurationLoadException)
			{
				this.Connection_ConnectionEnded();
				return;
			}
			statusText = "Connecting to Battle.net";
			imageText = "Connecting.png";
			discShowed = 0;
			if (ProfileStatusUpdated != null)
			{
				ProfileStatusUpdated(statusText, imageText, profile);
			}
		}

		private void Connection_UserProfileReturned(string location, string description)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
			(
				delegate(object arg)
				{
					if (ConfigBg.Visibility == Visibility.Visible) { return null; }
					BnetProfileDialog.BeginStoryboard((Storyboard)this.FindResource("genericEnter"));
					this.txtLocation.Text = location;
					this.txtDescription.Text = description;
					this.profileHeader.Text = string.Format("{0}'s Battle.net Profile", lastProfile);
					BnetProfileDialog.Visibility = Visibility.Visible;
					ConfigBg.Visibility = Visibility.Visible;
					return null;
				}
			), null);
		}

		private void Connection_UserStatUpdate(string username, int flags)
		{
			if ((2 & flags) == 2)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
				(
					delegate(object arg)
					{
						User u = GetUserByName(username);
						userList.Move(userList.IndexOf(u), 0);
						u.Product = "/Media/Hammer.gif";
						return null;
					}
				), null);
			}
		}

		private void Connection_UserError(string message)
		{
			SendMessage(new ChatNode(message, Brushes.Salmon));
		}

		private void Connection_UserInformation(string message)
		{
			SendMessage(new ChatNode(message, Brushes.LightGray));
		}

		private void Connection_UserEmotedInChannel(string username, int ping, int flags, string message)
		{
			SendMessage(new ChatNode(string.Format("* {0} {1}", username, message), Brushes.LightSalmon, true));
		}

		private void Connection_UserTalkedInChannel(string username, int ping, int flags, string message)
		{
			if (configMan.Filters != null)
			{
				foreach (IndivFilter filter in configMan.Filters)
				{
					if (filter.Name.Contains("*"))
					{
						string expr = Regex.Escape(filter.Name).Replace(@"\?", ".").Replace(@"\*", ".*");
						Regex regex = new Regex(expr, RegexOptions.IgnoreCase);
						if (regex.IsMatch(message))
						{
							//Filtered, return
							return;
						}
					}
					else
					{
						if (string.Equals(filter.Name, message))
						{
							//Filtered, return.
							return;
						}
					}
				}
			}
			SendMessage(new ChatNode(string.Format("{0}: ", username), Brushes.LightBlue), new ChatNode(message, Brushes.GhostWhite));
		}

		private void Connection_UserReceivedWhisper(string username, string message)
		{
			SendMessage(new ChatNode("Whisper to ", Brushes.LightSkyBlue), new ChatNode(string.Format("{0}: ", username), Brushes.LightSkyBlue, true), new ChatNode(message, Brushes.GhostWhite));
		}

		private void Connection_UserWhispered(string username, string message)
		{
			lastWhispered = username;
			SendMessage(new ChatNode("Whisper from ", Brushes.DodgerBlue), new ChatNode(string.Format("{0}: ", username), Brushes.DodgerBlue, true), new ChatNode(message, Brushes.GhostWhite));
		}

		private void Connection_UserLeftChannel(string username)
		{
			if (configMan.JoinLeave)
			{
				SendMessage(new ChatNode(string.Format("{0} has left the channel.", username), Brushes.Teal));
			}
			RemoveUser(username);
		}

		private void Connection_UserJoinedChannel(string username, int ping, int flags, string statstring)
		{
			if (configMan.JoinLeave)
			{
				SendMessage(new ChatNode(string.Format("{0} ", username), Brushes.Teal), new ChatNode(string.Format("[{0}ms] ", ping), Brushes.Teal, true), new ChatNode("has joined the channel.", Brushes.Teal));
			}
			User u = new User() { Username = username, Flags = flags, Ping = ping, Product = String.Format("/Media/{0}.gif", statstring.Substring(0, 4)) };
			AddUser(u);
			if ((2 & flags) == 2)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
				(
					delegate(object arg)
					{
						userList.Move(userList.IndexOf(u), 0);
						u.Product = "/Media/Hammer.gif";
						return null;
					}
				), null);
			}
		}

		private void Connection_UserInChannel(string username, int ping, int flags, string statstring)
		{
			User u = new User() { Username = username, Flags = flags, Ping = ping, Product = String.Format("/Media/{0}.gif", statstring.Substring(0, 4)) };
			AddUser(u);
			if ((2 & flags) == 2)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
				(
					delegate(object arg)
					{
						userList.Move(userList.IndexOf(u), 0);
						u.Product = "/Media/Hammer.gif";
						return null;
					}
				), null);
			}
		}

		private void Connection_JoinedChannel(string channel)
		{
			ClearUsers();
			SendMessage(new ChatNode("You have entered the channel ", Brushes.MediumSeaGreen), new ChatNode(channel, Brushes.MediumSeaGreen, true));
			statusText = string.Format("Connected as {0}, chatting in channel {1}", profile.Connection.enterChatPkt.UniqueUsername, channel);
			imageText = "Connected2.png";
			if (ProfileStatusUpdated != null)
			{
				ProfileStatusUpdated(statusText, imageText, profile);
			}
		}
		
		private void Connection_EnteredChattingEnvironment(string username, string statstring)
		{
			SendMessage(new ChatNode(string.Format("Entered the chatting environment as {0}", username), Brushes.SkyBlue, true));
		}
		
		private void Connection_AccountLogonPassed(int result)
		{
			switch (result)
			{
				case 1: SendMessage(new ChatNode("Account does not exist, creating account..", Brushes.PaleGoldenrod));
						break;
				case 2: SendMessage(new ChatNode("Account logon failed, invalid password.", Brushes.Salmon));
						break;
				case 5: SendMessage(new ChatNode("Account logon failed, account requires upgrade.", Brushes.Salmon));
						break;
				case 0:
				case 14: break;
				default: SendMessage(new ChatNode("Account logon failed! (Unknown)", Brushes.Salmon));
						break;
			}
		}

		private void Connection_AuthCheckReturned(int result, string additionalInfo)
		{
			if (result != 0)
			{
				SendMessage(new ChatNode("Version check failed.", Brushes.Salmon));
			}
		}
		private void Connection_AuthInfoReturned(int logonType, long mpqFileTime, string mpqName)
		{
			if (logonType == 0)
			{
				SendMessage(new ChatNode("Logging on using Broken SHA-1", Brushes.PaleGoldenrod));
			}
			if (logonType == 1)
			{
				SendMessage(new ChatNode("Logging on using NLS v1 (War3 Beta)", Brushes.PaleGoldenrod));
			}
			if (logonType == 2)
			{
				SendMessage(new ChatNode("Logging on using NLS v2", Brushes.PaleGoldenrod));
			}
		}

		private void Connection_CDKeyCryptReturned(bool success)
		{
			if (!success)
			{
				SendMessage(new ChatNode("CDKey Encryption failed.", Brushes.Salmon));
			}
		}
		
		private void Connection_ConnectionEnded()
		{
			if (discShowed == 0)
			{
				SendMessage(new ChatNode("Disconnected from Battle.net.", Brushes.Salmon));
				statusText = "Disconnected from Battle.net";
				imageText = "Disconnected.png";
				if (ProfileStatusUpdated != null)
				{
					ProfileStatusUpdated(statusText, imageText, profile);
				}
				discShowed++;
			}
		}

		private void Connection_ConnectionCompleted()
		{
			SendMessage(new ChatNode("Connected to Battle.net!", Brushes.PaleGreen));
		}
		public void UpdateStatus()
		{
			if (ProfileStatusUpdated != null)
			{
				ProfileStatusUpdated(statusText, imageText, profile);
			}
		}

		public void UpdateAutoConnect(bool checkedVal)
		{
			this.configMan.AutoConnect = checkedVal;
			(new Superiority.Core.ConfigurationManager() { Configuration = configuration, AutoConnect = configMan.AutoConnect, JoinLeave = configMan.JoinLeave, ChanUser = configMan.ChanUser, Filters = configMan.Filters }).SaveConfiguration(profile.Name);
			configMan.Filters.Clear();
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
			}
			catch (Exception)
			{
				errDesc.Text = "There is an error in your configuration XML file!";
				ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
				ConfigBg.Visibility = Visibility.Visible;
				ErrorDialog.Visibility = Visibility.Visible;
				this.lastBorder = ErrorDialog;
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
		}

		public void UpdateJoinLeave(bool checkedVal)
		{
			this.configMan.JoinLeave = checkedVal;
			(new Superiority.Core.ConfigurationManager() { Configuration = configuration, AutoConnect = configMan.AutoConnect,JoinLeave = configMan.JoinLeave, ChanUser = configMan.ChanUser, Filters = configMan.Filters }).SaveConfiguration(profile.Name);
			configMan.Filters.Clear();
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
			}
			catch (Exception)
			{
				errDesc.Text = "There is an error in your configuration XML file!";
				ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
				ConfigBg.Visibility = Visibility.Visible;
				ErrorDialog.Visibility = Visibility.Visible;
				this.lastBorder = ErrorDialog;
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
		}

		public void UpdateChanUser(bool checkedVal)
		{
			this.configMan.ChanUser = checkedVal;
			(new Superiority.Core.ConfigurationManager() { Configuration = configuration, AutoConnect = configMan.AutoConnect, JoinLeave = configMan.JoinLeave, ChanUser = configMan.ChanUser, Filters = configMan.Filters }).SaveConfiguration(profile.Name);
			configMan.Filters.Clear();
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
			}
			catch (Exception)
			{
				errDesc.Text = "There is an error in your configuration XML file!";
				ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
				ConfigBg.Visibility = Visibility.Visible;
				ErrorDialog.Visibility = Visibility.Visible;
				this.lastBorder = ErrorDialog;
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
		}

		public bool IsAutoConnectChecked()
		{
			return configMan.AutoConnect;
		}
		public bool IsJoinLeaveChecked()
		{
			return configMan.JoinLeave;
		}
		public bool IsChanUserChecked()
		{
			return configMan.ChanUser;
		}
		public void ShowConfig()
		{
			if (ConfigBg.Visibility == Visibility.Visible) { return; }
			Storyboard sb = (Storyboard)FindResource("configEnter");
			sb.Begin(this);
			ConfigBg.Visibility = Visibility.Visible;
			grpBnetSettings.DataContext = configuration;
			grpBnetSettings.Visibility = Visibility.Visible;
			if (profile.Name == "")
			{
				txtBnet.Text = "useast.battle.net";
				txtBnls.Text = "jbls.clanbnu.net";
				cboProduct.SelectedIndex = 0;
			}
		}
		public void ShowFilterPane()
		{
			if (ConfigBg.Visibility == Visibility.Visible) { return; }
			FilterDialog.BeginStoryboard((Storyboard)this.FindResource("genericEnter"));
			ConfigBg.Visibility = Visibility.Visible;
			FilterDialog.Visibility = Visibility.Visible;
			txtFilter.Text = "";
		}

		public void ShowProfilePane()
		{
			Storyboard sb = (Storyboard)FindResource("profileEnter");
			sb.Begin(this);
			ConfigBg.Visibility = Visibility.Visible;
			grpProfileName.DataContext = configuration;
			grpProfileName.Visibility = Visibility.Visible;
		}

		void ListViewItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			ListViewItem lvi = (ListViewItem)e.Source;
			lvi.BeginStoryboard((Storyboard)FindResource("shrinkStoryboard"));
		}

		void ListViewItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			ListViewItem lvi = (ListViewItem)e.Source;
			listView1.SelectedIndex = GetIndexByName(((User)lvi.Content).Username);
			lvi.BeginStoryboard((Storyboard)FindResource("expandStoryboard"));
		}

		void filterItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			ListViewItem lvi = (ListViewItem)e.Source;
			lvi.Margin = new Thickness(1, 0, 0, 1);
			filterList.SelectedIndex = GetIndexByNameFilter(((IndivFilter)lvi.Content).Name);
			lvi.BeginStoryboard((Storyboard)FindResource("expandStoryboard"));
		}
		public int GetIndexByName(string name)
		{
			foreach (User user in userList)
			{
				if (user.Username.ToLower() == name.ToLower()) { return userList.IndexOf(user); }
			}
			return -1;
		}
		public int GetIndexByNameFilter(string name)
		{
			foreach (IndivFilter filter in configMan.Filters)
			{
				if (filter.Name.ToLower() == name.ToLower()) { return configMan.Filters.IndexOf(filter); }
			}
			return -1;
		}
		public IndivFilter GetFilterByName(string name)
		{
			foreach (IndivFilter filter in configMan.Filters)
			{
				if (filter.Name.ToLower() == name.ToLower()) { return filter; }
			}
			return null;
		}

		private void btnBnetNext_Click(object sender, RoutedEventArgs e)
		{
			if (profile.Name == "") { profile.Name = txtProfileName.Text; }
			Superiority.Core.ConfigurationManager config = new Superiority.Core.ConfigurationManager();
			config.Configuration = configuration;
			if (isCreating)
			{
				config.AutoConnect = false;
				config.JoinLeave = true;
				config.ChanUser = false;
				((BnetConfiguration)config.Configuration).BNLS = txtBnls.Text;
				((BnetConfiguration)config.Configuration).Server = txtBnet.Text;
				isCreating = false;
				if (ProfileFinishedInitConfig != null)
				{
					ProfileFinishedInitConfig(profile.Name);
				}
			}
			else
			{
				config.AutoConnect = configMan.AutoConnect;
				config.JoinLeave = configMan.JoinLeave;
				config.ChanUser = configMan.ChanUser;
				config.Filters = configMan.Filters;
			}
			config.SaveConfiguration(profile.Name);
			configMan.Filters.Clear();
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
			}
			catch (Exception)
			{
				errDesc.Text = "There is an error in your configuration XML file!";
				ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
				ConfigBg.Visibility = Visibility.Visible;
				ErrorDialog.Visibility = Visibility.Visible;
				this.lastBorder = ErrorDialog;
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
			Storyboard sb = (Storyboard)FindResource("configExit");
			sb.Completed += new EventHandler(configExit_Complete);
			sb.Begin(this);
		}
		private void btnBnetCancel_Click(object sender, RoutedEventArgs e)
		{
			if (profile.Name == "") { return; }
			Storyboard sb = (Storyboard)FindResource("configExit");
			sb.Completed += new EventHandler(configExit_Complete);
			sb.Begin(this);
		}
		private void configExit_Complete(object sender, EventArgs e)
		{
			grpBnetSettings.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden;
		}
		public void SendMessage(params ChatNode[] nodes)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
			(
				delegate(object arg)
				{
					Run runLb = null;
					foreach (ChatNode node in nodes)
					{
						Span spanNode = new Span();
						spanNode.Foreground = new SolidColorBrush(node.Color.Color);
						spanNode.Foreground.Opacity = 0.0;
						if (node.Bold) { spanNode.FontWeight = FontWeights.Bold; }
						runLb = new Run(node.Message);
						spanNode.Inlines.Add(runLb);
						spanNode.BeginStoryboard((Storyboard)TryFindResource("TextAnim"));
						(flowDocReader.Document.Blocks.FirstBlock as Paragraph).Inlines.Add(spanNode);
					}
					try
					{
						(flowDocReader.Document.Blocks.FirstBlock as Paragraph).Inlines.Add(new LineBreak());
					}
					catch (ExecutionEngineException)
					{
					}
					
					DispatcherTimer tmr = new DispatcherTimer();
					tmr.Interval = new TimeSpan(0, 0, 0, 0, 1);
					tmr.Tick += new EventHandler(delegate(object u, EventArgs e)
					{
						tmr.Stop();
						if (runLb != null)
						{
							runLb.BringIntoView();
							runLb = null;
						}
						return;
					});

					tmr.Start();
					return null;
				}
			), null);
		}
		public void AddUser(User u)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
			(
				delegate(object arg)
				{
					userList.Add(u);
					return null;
				}
			), null);
		}
		public void RemoveUser(string username)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
			(
				delegate(object arg)
				{
					userList.Remove(GetUserByName(username));
					return null;
				}
			), null);
		}
		public void ClearUsers()
		{
			this.Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback
			(
				delegate(object arg)
				{
					userList.Clear();
					return null;
				}
			), null);
		}
		public User GetUserByName(string name)
		{
			foreach (User user in userList) { if (user.Username.ToLower() == name.ToLower()) { return user; } }
			return null;
		}
		
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			listView1.DataContext = userList;
			chatParagraph = new Paragraph() { FontSize = 12.0, Background = Brushes.Transparent, Foreground = Brushes.White };
		}

		private void ListViewItem_Loaded(object sender, RoutedEventArgs e)
		{
			ListViewItem lvi = (ListViewItem)e.Source;
			lvi.BeginStoryboard((Storyboard)TryFindResource("LvAnim"));
		}

		private void btnProfileNext_Click(object sender, RoutedEventArgs e)
		{
			if (txtProfileName.Text != "")
			{
				if (File.Exists(string.Format(@"Profiles\{0}.xml", txtProfileName.Text)))
				{
					errDesc.Text = string.Format("The profile {0} already exists.", txtProfileName.Text);
					Storyboard sb = (Storyboard)FindResource("profileExit");
					sb.Completed += new EventHandler(profileExit_CompleteErr);
					sb.Begin(this);
					return;
				}
				else
				{
					Storyboard sb = (Storyboard)FindResource("profileExit");
					sb.Completed += new EventHandler(profileExit_Complete);
					sb.Begin(this);
					return;
				}
			}
			else
			{
				if (grpProfileName.Visibility == Visibility.Hidden) { return; }
				errDesc.Text = "You must supply a profile name.";
				Storyboard sb = (Storyboard)FindResource("profileExit");
				sb.Completed += new EventHandler(profileExit_CompleteErr);
				sb.Begin(this);
			}
		}
		private void profileExit_Complete(object sender, EventArgs e)
		{
			grpProfileName.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden;
			ShowConfig();
		}
		private void profileExit_CompleteNoConfig(object sender, EventArgs e)
		{
			grpProfileName.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden; 
			if (ProfileDestroying != null)
			{
				ProfileDestroying(profile);
			}
		}
		private void profileExit_CompleteErr(object sender, EventArgs e)
		{
			grpProfileName.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden;
			ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
			ErrorDialog.Visibility = Visibility.Visible;
			ConfigBg.Visibility = Visibility.Visible;
			this.lastBorder = grpProfileName;
		}
		private void btnErrorOkay_Click(object sender, RoutedEventArgs e)
		{
			Storyboard sb = (Storyboard)TryFindResource("genericExit");
			sb.Completed += new EventHandler(errorDialog_Completed);
			ErrorDialog.BeginStoryboard(sb);
		}
		private void errorDialog_Completed(object sender, EventArgs e)
		{
			ErrorDialog.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden;
			if (lastBorder != null) 
			{ 
				lastBorder.BeginStoryboard((Storyboard)FindResource("genericEnter"));
				lastBorder.Visibility = Visibility.Visible;
				ConfigBg.Visibility = Visibility.Visible;
			}
		}

		private void btnProfileCancel_Click(object sender, RoutedEventArgs e)
		{
			string[] files = Directory.GetFiles("Profiles\\", "*.xml");
			if (files.Length == 0)
			{
				errDesc.Text = "You must create atleast one profile.";
				Storyboard sb = (Storyboard)FindResource("profileExit");
				sb.Completed += new EventHandler(profileExit_CompleteErr);
				lastBorder = grpProfileName;
				sb.Begin(this);
			}
			else
			{
				Storyboard sb = (Storyboard)FindResource("profileExit");
				sb.Completed += new EventHandler(profileExit_CompleteNoConfig);
				sb.Begin(this);
			}
		}
		private void btnFilterCancel_Click(object sender, RoutedEventArgs e)
		{
			Storyboard sb = (Storyboard)TryFindResource("genericExit");
			sb.Completed += new EventHandler(filterDialog_Completed);
			FilterDialog.BeginStoryboard(sb);
		}
		private void btnFilterOkay_Click(object sender, RoutedEventArgs e)
		{
			(new Superiority.Core.ConfigurationManager { Configuration = configuration, AutoConnect = configMan.AutoConnect, JoinLeave = configMan.JoinLeave, ChanUser = configMan.ChanUser, Filters = configMan.Filters}).SaveConfiguration(profile.Name);
			configMan.Filters.Clear();
			try
			{
				configMan = Superiority.Core.ConfigurationManager.LoadConfiguration(profile.Name);
				configuration = (BnetConfiguration)configMan.Configuration;
			}
			catch (Exception)
			{
				errDesc.Text = "There is an error in your configuration XML file!";
				ErrorDialog.BeginStoryboard((Storyboard)TryFindResource("genericEnter"));
				ConfigBg.Visibility = Visibility.Visible;
				ErrorDialog.Visibility = Visibility.Visible;
				this.lastBorder = ErrorDialog;
			}
			try
			{
				filterList.DataContext = configMan.Filters;
			}
			catch (Exception)
			{
				configMan.Filters = new Filters();
				filterList.DataContext = configMan.Filters;
			}
			Storyboard sb = (Storyboard)TryFindResource("genericExit");
			sb.Completed += new EventHandler(filterDialog_Completed);
			FilterDialog.BeginStoryboard(sb);
		}
		private void filterDialog_Completed(object sender, EventArgs e)
		{
			FilterDialog.Visibility = Visibility.Hidden;
			ConfigBg.Visibility = Visibility.Hidden;
		}
		private void btnAddFilter_Click(object sender, RoutedEventArgs e)
		{
			if (txtFilter.Text != "")
			{
				configMan.Filters.Add(new IndivFilter { Name = txtFilter.Text });
				txtFilter.Text = "";
			}
		}
		private void filterItemLoaded(object sender, RoutedEventArgs e)
		{
			ListViewItem lvi = (ListViewItem)e.Source;
			lvi.BeginStoryboard((Storyboard)TryFindResource("LvAnim"));
		}

		private void btnRemoveFilter_Click(object sender, RoutedEventArgs e)
		{
			if (filterList.SelectedIndex != -1)
			{
				try 
				{ 
					configMan.Filters.Remove(GetFilterByName(((IndivFilter)filterList.SelectedItem).Name));
				}
				catch (Exception) { }
			}
		}
		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			profile.Connection.RequestProfile(((User)listView1.SelectedItem).Username);
			this.lastProfile = ((User)listView1.SelectedItem).Username;
		}
		private void btnBnetProfileOkay_Click(object sender, RoutedEventArgs e)
		{
			Storyboard sb = (Storyboard)FindResource("genericExit");
			sb.Completed += new EventHandler(this.bnetProfileDialog_Completed);
			BnetProfileDialog.BeginStoryboard(sb);
		}
		private void bnetProfileDialog_Completed(object sender, EventArgs e)
		{
			ConfigBg.Visibility = Visibility.Hidden;
			BnetProfileDialog.Visibility = Visibility.Hidden;
			txtLocation.Text = "";
			txtDescription.Text = "";
			profileHeader.Text = "";
		}
		public delegate void ProfileStatusUpdatedEventHandler(string message, string image, Profile p);
		public event ProfileStatusUpdatedEventHandler ProfileStatusUpdated;
		public delegate void ProfileFinishedInitConfigEventHandler(string profileName);
		public event ProfileFinishedInitConfigEventHandler ProfileFinishedInitConfig;
		public delegate void ProfileDestroyingEventHandler(Profile p);
		public event ProfileDestroyingEventHandler ProfileDestroying;
	}
}
