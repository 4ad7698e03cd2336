/*
 * Start screen that asks the token database controller for a token when built, then sends signup
 * and login taps through a two-button alert to pick trainee or trainer. Signup opens one of two
 * account pages modally, while login opens the same login page with the chosen role as a string.
 */
using altevik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace altevik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class main_screen_altevik : ContentPage
    {
        public main_screen_altevik()
        {
                       
            InitializeComponent();
            checktoken();
            

        }
        void checktoken(){
            App.Tokendatabasecontroller.gettoken();

        }
        async void signup_Clicked(object sender, System.EventArgs e)
        {
            try{
                // DisplayAlert returns true for the accept button "Trainee" and false for the
                // cancel button "Trainer", so false leads to the trainer page.
                if(await DisplayAlert("", "Signup as", "Trainee", "Trainer" ) == false){
            await Navigation.PushModalAsync(new trainer_acc_create_page());
                }else{
                    await Navigation.PushModalAsync(new trainee_signup_altevik());
                }

            }catch(System.Exception){
            }
            
        }
        
        async void login_Clicked(object sender, System.EventArgs e)
        {
           
                // Here true means "Trainee" was tapped.
                if(await DisplayAlert("", "Login as", "Trainee", "Trainer" )){
            
            string selectedTraineeTrainer = "Trainee";
            // The login page takes the role as the literal text "Trainee" or "Trainer".
            await Navigation.PushModalAsync(new login_page(selectedTraineeTrainer));
                        
        } else {
            string selectedTraineeTrainer = "Trainer";
            await Navigation.PushModalAsync(new login_page(selectedTraineeTrainer));
        }
        }
        

    }
}
