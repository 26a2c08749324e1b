// Run by MyAccountPage on the sign-in page. When the login form is sent, it hands the details to
// the app through the bridge that the platform's HybridWebView gives the page, so that the app can
// offer to save them; setCredentials lets the app fill in and send the saved ones.
var loginForm = document.querySelector('input[name="password"]').form;

loginForm.addEventListener('submit', function () {
    invokeCSharpAction(JSON.stringify({
        username: loginForm.elements['username'].value,
        password: loginForm.elements['password'].value
    }));
});

function setCredentials(username, password) {
    loginForm.elements['username'].value = username;
    loginForm.elements['password'].value = password;
    loginForm.submit();
}
